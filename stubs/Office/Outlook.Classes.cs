// STAND-IN, not the real assembly: plain classes with in-memory state behind the Outlook interfaces
// of this stand-in (Microsoft.Office.Interop.Outlook). A host program builds a small store with them
// and plays Outlook's part (opening windows, selecting, saving, moving items). Members that are not
// part of Outlook's object model are marked "Host helper".
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.Office.Core;
using Microsoft.Office.StandIn;

namespace Microsoft.Office.Interop.Outlook
{
    // ================================================================ application and session

    /// <summary>The Outlook application: one session with a Contacts folder, its windows and items.</summary>
    public class ApplicationClass : Application
    {
        private readonly NameSpaceClass session;
        private readonly InspectorsClass inspectors = new InspectorsClass();
        private readonly ExplorersClass explorers = new ExplorersClass();
        private ExplorerClass activeExplorer;

        /// <summary>Creates the application with its session and one main explorer (the active one).</summary>
        public ApplicationClass()
        {
            session = new NameSpaceClass(this);
            ExplorerClass main = new ExplorerClass(this);
            explorers.Add(main, false);
            activeExplorer = main;
        }

        public NameSpace GetNamespace(string Type)
        {
            if (!string.Equals(Type, "MAPI", StringComparison.OrdinalIgnoreCase))
            {
                throw new COMException("Only the \"MAPI\" namespace is supported.", unchecked((int)0x80070057));
            }
            return session;
        }

        public object CreateItem(OlItemType ItemType)
        {
            switch (ItemType)
            {
                case OlItemType.olMailItem:
                    return new MailItemClass(this);
                case OlItemType.olContactItem:
                    return new ContactItemClass(this);
                default:
                    throw new COMException("The stand-in cannot create items of type " + ItemType + ".", unchecked((int)0x80070057));
            }
        }

        public NameSpace Session
        {
            get { return session; }
        }

        public Inspectors Inspectors
        {
            get { return inspectors; }
        }

        public Explorers Explorers
        {
            get { return explorers; }
        }

        public Explorer ActiveExplorer()
        {
            return activeExplorer;
        }

        /// <summary>Host helper: the default Contacts folder of the session.</summary>
        public FolderClass ContactsFolder
        {
            get { return session.ContactsFolder; }
        }

        /// <summary>
        /// Host helper: opens a new explorer window — adds it to Explorers and raises
        /// Explorers.NewExplorer. Call Activate() on it to make it the active explorer.
        /// </summary>
        public ExplorerClass NewExplorer()
        {
            ExplorerClass explorer = new ExplorerClass(this);
            explorers.Add(explorer, true);
            return explorer;
        }

        internal InspectorsClass InspectorList
        {
            get { return inspectors; }
        }

        internal void ExplorerActivated(ExplorerClass explorer)
        {
            activeExplorer = explorer;
        }

        internal void ExplorerClosed(ExplorerClass explorer)
        {
            explorers.Remove(explorer);
            if (activeExplorer == explorer)
            {
                activeExplorer = explorers.Last();
            }
        }
    }

    /// <summary>The MAPI session: the default Contacts folder and the address book.</summary>
    public class NameSpaceClass : NameSpace
    {
        private readonly ApplicationClass application;

        internal NameSpaceClass(ApplicationClass application)
        {
            this.application = application;
            StoreID = Guid.NewGuid().ToString("N").ToUpperInvariant();
            ContactsFolder = new FolderClass(StoreID);
        }

        /// <summary>Host helper: the id of the one store of this session.</summary>
        public string StoreID { get; private set; }

        /// <summary>Host helper: the default Contacts folder.</summary>
        public FolderClass ContactsFolder { get; private set; }

        public Recipient CreateRecipient(string RecipientName)
        {
            if (string.IsNullOrEmpty(RecipientName))
            {
                throw new COMException("A recipient needs a name or an address.", unchecked((int)0x80070057));
            }
            return new RecipientClass(application, RecipientName, RecipientName);
        }

        /// <summary>Finds a saved item of the Contacts folder by EntryID; throws as Outlook does when none.</summary>
        public object GetItemFromID(string EntryIDItem, object EntryIDStore)
        {
            string store = EntryIDStore as string;
            if (!string.IsNullOrEmpty(EntryIDItem)
                && (string.IsNullOrEmpty(store) || string.Equals(store, StoreID, StringComparison.OrdinalIgnoreCase)))
            {
                foreach (object item in ContactsFolder.Items)
                {
                    _ContactItem contact = item as _ContactItem;
                    if (contact != null && string.Equals(contact.EntryID, EntryIDItem, StringComparison.OrdinalIgnoreCase))
                    {
                        return item;
                    }
                }
            }
            throw new COMException("The operation failed. An object could not be found.", unchecked((int)0x8004010F));
        }

        public MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType)
        {
            if (FolderType == OlDefaultFolders.olFolderContacts)
            {
                return ContactsFolder;
            }
            throw new COMException("The stand-in has no default folder " + FolderType + ".", unchecked((int)0x8004010F));
        }
    }

    // ================================================================ folders and items

    public class FolderClass : Folder
    {
        private readonly ItemsClass items;

        /// <summary>Host helper: creates a folder (the session creates the Contacts folder itself).</summary>
        public FolderClass(string storeId)
        {
            StoreID = storeId;
            items = new ItemsClass(this);
        }

        public string StoreID { get; private set; }

        /// <summary>The items of the folder (also reachable as MAPIFolder.Items).</summary>
        public ItemsClass Items
        {
            get { return items; }
        }

        Items MAPIFolder.Items
        {
            get { return items; }
        }

        public event MAPIFolderEvents_12_BeforeItemMoveEventHandler BeforeItemMove;

        /// <summary>Host helper: puts an item into the folder (a contact counts as saved); raises ItemAdd.</summary>
        public void Add(object item)
        {
            items.Add(item);
        }

        /// <summary>
        /// Host helper: the user moves (or deletes) an item out of the folder. Raises BeforeItemMove with
        /// a null target folder; unless a handler cancels, the item leaves Items. Returns true when moved.
        /// </summary>
        public bool MoveOut(object item)
        {
            bool cancel = false;
            EventSink.Raise(BeforeItemMove, "Folder.BeforeItemMove", h => h(item, null, ref cancel));
            if (cancel)
            {
                return false;
            }
            return items.Remove(item);
        }
    }

    /// <summary>The items of a folder, 1-based as in Outlook. Safe to read from another thread.</summary>
    public class ItemsClass : Items
    {
        private readonly FolderClass folder;
        private readonly List<object> list = new List<object>();
        private readonly object sync = new object();

        internal ItemsClass(FolderClass folder)
        {
            this.folder = folder;
        }

        public int Count
        {
            get { lock (sync) { return list.Count; } }
        }

        public object this[object Index]
        {
            get
            {
                lock (sync)
                {
                    return list[OneBased.Index(Index, list.Count)];
                }
            }
        }

        public IEnumerator GetEnumerator()
        {
            lock (sync)
            {
                return list.ToArray().GetEnumerator();
            }
        }

        public event ItemsEvents_ItemAddEventHandler ItemAdd;
        public event ItemsEvents_ItemChangeEventHandler ItemChange;

        /// <summary>
        /// Host helper: adds an item and raises ItemAdd. A ContactItemClass gets its EntryID (if it has
        /// none yet) and counts as saved. Adding an item that is already here does nothing.
        /// </summary>
        public void Add(object item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            lock (sync)
            {
                if (list.Contains(item))
                {
                    return;
                }
                ContactItemClass contact = item as ContactItemClass;
                if (contact != null)
                {
                    contact.AttachTo(folder);
                }
                list.Add(item);
            }
            EventSink.Raise(ItemAdd, "Items.ItemAdd", h => h(item));
        }

        /// <summary>Host helper: takes the item out of the folder (no event; see FolderClass.MoveOut).</summary>
        public bool Remove(object item)
        {
            bool removed;
            lock (sync)
            {
                removed = list.Remove(item);
            }
            ContactItemClass contact = item as ContactItemClass;
            if (removed && contact != null)
            {
                contact.Detach(folder);
            }
            return removed;
        }

        internal void RaiseItemChange(object item)
        {
            EventSink.Raise(ItemChange, "Items.ItemChange", h => h(item));
        }
    }

    // ================================================================ windows

    public class ExplorersClass : Explorers
    {
        private readonly List<ExplorerClass> list = new List<ExplorerClass>();
        private readonly object sync = new object();

        internal ExplorersClass()
        {
        }

        public int Count
        {
            get { lock (sync) { return list.Count; } }
        }

        public event ExplorersEvents_NewExplorerEventHandler NewExplorer;

        internal void Add(ExplorerClass explorer, bool raise)
        {
            lock (sync)
            {
                list.Add(explorer);
            }
            if (raise)
            {
                EventSink.Raise(NewExplorer, "Explorers.NewExplorer", h => h(explorer));
            }
        }

        internal void Remove(ExplorerClass explorer)
        {
            lock (sync)
            {
                list.Remove(explorer);
            }
        }

        internal ExplorerClass Last()
        {
            lock (sync)
            {
                return list.Count == 0 ? null : list[list.Count - 1];
            }
        }
    }

    /// <summary>A main Outlook window (folder view) with its command bars and selection.</summary>
    public class ExplorerClass : Explorer
    {
        private readonly ApplicationClass application;
        private readonly CommandBarsClass commandBars = new CommandBarsClass();
        private SelectionClass selection = new SelectionClass();
        private ExplorerEvents_10_ActivateEventHandler activate;
        private ExplorerEvents_10_CloseEventHandler close;

        /// <summary>Use ApplicationClass.NewExplorer() to open a window; this only builds the object.</summary>
        public ExplorerClass(ApplicationClass application)
        {
            if (application == null)
            {
                throw new ArgumentNullException("application");
            }
            this.application = application;
        }

        public Application Application
        {
            get { return application; }
        }

        public CommandBars CommandBars
        {
            get { return commandBars; }
        }

        public Selection Selection
        {
            get { return selection; }
        }

        /// <summary>Host helper: true once Close() ran.</summary>
        public bool IsClosed { get; private set; }

        public event ExplorerEvents_10_SelectionChangeEventHandler SelectionChange;

        event ExplorerEvents_10_ActivateEventHandler ExplorerEvents_10_Event.Activate
        {
            add { activate += value; }
            remove { activate -= value; }
        }

        event ExplorerEvents_10_CloseEventHandler ExplorerEvents_10_Event.Close
        {
            add { close += value; }
            remove { close -= value; }
        }

        /// <summary>Makes this the active explorer and raises Activate.</summary>
        public void Activate()
        {
            if (IsClosed)
            {
                return;
            }
            application.ExplorerActivated(this);
            EventSink.Raise(activate, "Explorer.Activate", h => h());
        }

        /// <summary>Raises Close, then removes the window from Explorers.</summary>
        public void Close()
        {
            if (IsClosed)
            {
                return;
            }
            IsClosed = true;
            EventSink.Raise(close, "Explorer.Close", h => h());
            application.ExplorerClosed(this);
        }

        /// <summary>Host helper: the user selects these items; sets Selection and raises SelectionChange.</summary>
        public void Select(params object[] items)
        {
            selection = new SelectionClass(items);
            EventSink.Raise(SelectionChange, "Explorer.SelectionChange", h => h());
        }
    }

    /// <summary>The selected items of an explorer, 1-based.</summary>
    public class SelectionClass : Selection
    {
        private readonly List<object> list;

        public SelectionClass(params object[] items)
        {
            list = new List<object>(items ?? new object[0]);
        }

        public int Count
        {
            get { return list.Count; }
        }

        public object this[object Index]
        {
            get { return list[OneBased.Index(Index, list.Count)]; }
        }
    }

    public class InspectorsClass : Inspectors
    {
        private readonly List<InspectorClass> list = new List<InspectorClass>();
        private readonly object sync = new object();

        internal InspectorsClass()
        {
        }

        public int Count
        {
            get { lock (sync) { return list.Count; } }
        }

        public IEnumerator GetEnumerator()
        {
            lock (sync)
            {
                return list.ToArray().GetEnumerator();
            }
        }

        public event InspectorsEvents_NewInspectorEventHandler NewInspector;

        internal void Add(InspectorClass inspector)
        {
            lock (sync)
            {
                list.Add(inspector);
            }
            EventSink.Raise(NewInspector, "Inspectors.NewInspector", h => h(inspector));
        }

        internal void Remove(InspectorClass inspector)
        {
            lock (sync)
            {
                list.Remove(inspector);
            }
        }
    }

    /// <summary>What an item that can be shown in an inspector offers to its window.</summary>
    internal interface IWindowedItem
    {
        InspectorClass Window { get; set; }

        /// <summary>Raises the item's Open event; returns true when a handler cancelled.</summary>
        bool RaiseOpen();

        /// <summary>Raises the item's Close event; returns true when a handler cancelled.</summary>
        bool RaiseClose();
    }

    internal static class ItemWindows
    {
        internal static InspectorClass GetInspector(ApplicationClass application, object item, IWindowedItem owner)
        {
            if (owner.Window == null)
            {
                owner.Window = new InspectorClass(application, item, owner);
            }
            return owner.Window;
        }

        internal static void Display(ApplicationClass application, object item, IWindowedItem owner)
        {
            InspectorClass inspector = GetInspector(application, item, owner);
            if (inspector.IsOpen)
            {
                inspector.Activate();
            }
            else
            {
                inspector.Open();
            }
        }

        internal static void Close(IWindowedItem owner, OlInspectorClose mode)
        {
            InspectorClass inspector = owner.Window;
            if (inspector != null && inspector.IsOpen)
            {
                inspector.Close(mode);
                return;
            }
            owner.RaiseClose();
        }
    }

    /// <summary>A window showing one item (contact or mail).</summary>
    public class InspectorClass : Inspector
    {
        private enum State { NotShown, Open, Closed }

        private readonly ApplicationClass application;
        private readonly IWindowedItem owner;
        private readonly CommandBarsClass commandBars = new CommandBarsClass();
        private InspectorEvents_10_ActivateEventHandler activate;
        private InspectorEvents_10_CloseEventHandler close;
        private State state = State.NotShown;

        internal InspectorClass(ApplicationClass application, object item, IWindowedItem owner)
        {
            this.application = application;
            this.owner = owner;
            CurrentItem = item;
        }

        public object CurrentItem { get; private set; }

        public CommandBars CommandBars
        {
            get { return commandBars; }
        }

        /// <summary>Host helper: true while the window is shown (between Display and Close).</summary>
        public bool IsOpen
        {
            get { return state == State.Open; }
        }

        event InspectorEvents_10_ActivateEventHandler InspectorEvents_10_Event.Activate
        {
            add { activate += value; }
            remove { activate -= value; }
        }

        event InspectorEvents_10_CloseEventHandler InspectorEvents_10_Event.Close
        {
            add { close += value; }
            remove { close -= value; }
        }

        /// <summary>Raises Activate; a window not shown yet is displayed first.</summary>
        public void Activate()
        {
            if (state == State.NotShown)
            {
                Open();
            }
            else if (state == State.Open)
            {
                EventSink.Raise(activate, "Inspector.Activate", h => h());
            }
        }

        /// <summary>
        /// Raises the item's Close event (a handler may cancel), leaves the item unsaved, raises the
        /// inspector's Close event and removes the window from Inspectors.
        /// </summary>
        public void Close(OlInspectorClose SaveMode)
        {
            if (state != State.Open)
            {
                return;
            }
            if (owner.RaiseClose())
            {
                return;
            }
            Shut();
        }

        internal void Open()
        {
            if (state != State.NotShown)
            {
                return;
            }
            state = State.Open;
            application.InspectorList.Add(this);
            if (owner.RaiseOpen())
            {
                Shut();
                return;
            }
            EventSink.Raise(activate, "Inspector.Activate", h => h());
        }

        private void Shut()
        {
            state = State.Closed;
            if (owner.Window == this)
            {
                owner.Window = null;
            }
            EventSink.Raise(close, "Inspector.Close", h => h());
            application.InspectorList.Remove(this);
            // A closed window no longer shows an item.
            CurrentItem = null;
        }
    }

    // ================================================================ contacts

    /// <summary>
    /// A contact. New contacts (CreateItem) have an empty EntryID until the first Save(), which puts
    /// them into the Contacts folder (ItemAdd); later saves raise ItemChange. String properties read
    /// as "" when not set; setting one makes Saved false.
    /// </summary>
    public class ContactItemClass : ContactItem, IWindowedItem
    {
        private readonly ApplicationClass application;
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();
        private ItemEvents_10_CloseEventHandler close;
        private InspectorClass window;
        private FolderClass folder;
        private string entryId = string.Empty;
        private bool saved;

        public ContactItemClass(ApplicationClass application)
        {
            if (application == null)
            {
                throw new ArgumentNullException("application");
            }
            this.application = application;
            CreationTime = DateTime.Now;
        }

        public Application Application
        {
            get { return application; }
        }

        public string EntryID
        {
            get { return entryId; }
        }

        public DateTime CreationTime { get; private set; }

        public bool Saved
        {
            get { return saved; }
        }

        public string FullName { get { return Get(); } set { Set(value); } }
        public string FileAs { get { return Get(); } set { Set(value); } }
        public string CustomerID { get { return Get(); } set { Set(value); } }

        public string Email1Address { get { return Get(); } set { Set(value); } }
        /// <summary>"SMTP" when not set and Email1Address is set.</summary>
        public string Email1AddressType { get { return AddressType(Get(), Email1Address); } set { Set(value); } }
        public string Email2Address { get { return Get(); } set { Set(value); } }
        public string Email2AddressType { get { return AddressType(Get(), Email2Address); } set { Set(value); } }
        public string Email3Address { get { return Get(); } set { Set(value); } }
        public string Email3AddressType { get { return AddressType(Get(), Email3Address); } set { Set(value); } }

        public string AssistantTelephoneNumber { get { return Get(); } set { Set(value); } }
        public string BusinessTelephoneNumber { get { return Get(); } set { Set(value); } }
        public string Business2TelephoneNumber { get { return Get(); } set { Set(value); } }
        public string CallbackTelephoneNumber { get { return Get(); } set { Set(value); } }
        public string CarTelephoneNumber { get { return Get(); } set { Set(value); } }
        public string CompanyMainTelephoneNumber { get { return Get(); } set { Set(value); } }
        public string HomeTelephoneNumber { get { return Get(); } set { Set(value); } }
        public string Home2TelephoneNumber { get { return Get(); } set { Set(value); } }
        public string ISDNNumber { get { return Get(); } set { Set(value); } }
        public string MobileTelephoneNumber { get { return Get(); } set { Set(value); } }
        public string OtherTelephoneNumber { get { return Get(); } set { Set(value); } }
        public string PrimaryTelephoneNumber { get { return Get(); } set { Set(value); } }

        public event ItemEvents_10_OpenEventHandler Open;

        event ItemEvents_10_CloseEventHandler ItemEvents_10_Event.Close
        {
            add { close += value; }
            remove { close -= value; }
        }

        /// <summary>
        /// First save: new EntryID, added to the Contacts folder (ItemAdd). Later saves of an item in
        /// a folder raise ItemChange.
        /// </summary>
        public void Save()
        {
            FolderClass current = folder;
            if (current != null)
            {
                saved = true;
                current.Items.RaiseItemChange(this);
            }
            else if (entryId.Length == 0)
            {
                application.ContactsFolder.Items.Add(this);
            }
            else
            {
                saved = true;
            }
        }

        /// <summary>Opens the contact in an inspector, or activates the one already open.</summary>
        public void Display(object Modal)
        {
            ItemWindows.Display(application, this, this);
        }

        /// <summary>Closes the contact's inspector (see InspectorClass.Close); without one, raises Close.</summary>
        public void Close(OlInspectorClose SaveMode)
        {
            ItemWindows.Close(this, SaveMode);
        }

        internal void AttachTo(FolderClass target)
        {
            folder = target;
            if (entryId.Length == 0)
            {
                entryId = Guid.NewGuid().ToString("N").ToUpperInvariant();
            }
            saved = true;
        }

        internal void Detach(FolderClass source)
        {
            if (folder == source)
            {
                folder = null;
            }
        }

        InspectorClass IWindowedItem.Window
        {
            get { return window; }
            set { window = value; }
        }

        bool IWindowedItem.RaiseOpen()
        {
            bool cancel = false;
            EventSink.Raise(Open, "ContactItem.Open", h => h(ref cancel));
            return cancel;
        }

        bool IWindowedItem.RaiseClose()
        {
            bool cancel = false;
            EventSink.Raise(close, "ContactItem.Close", h => h(ref cancel));
            return cancel;
        }

        private string Get([CallerMemberName] string name = null)
        {
            lock (values)
            {
                string value;
                return values.TryGetValue(name, out value) && value != null ? value : string.Empty;
            }
        }

        private void Set(string value, [CallerMemberName] string name = null)
        {
            lock (values)
            {
                values[name] = value;
            }
            saved = false;
        }

        private static string AddressType(string type, string address)
        {
            return type.Length == 0 && address.Length > 0 ? "SMTP" : type;
        }
    }

    /// <summary>A distribution list (contact group): its members, 1-based.</summary>
    public class DistListItemClass : DistListItem
    {
        private readonly List<Recipient> members;

        /// <summary>Host helper: a list with these members.</summary>
        public DistListItemClass(params Recipient[] members)
        {
            this.members = new List<Recipient>(members);
        }

        public int MemberCount
        {
            get { return members.Count; }
        }

        public Recipient GetMember(int Index)
        {
            return members[OneBased.Index(Index, members.Count)];
        }
    }

    // ================================================================ mail

    /// <summary>A mail with sender, recipients, attachments and MAPI properties (see PropertyAccessorClass).</summary>
    public class MailItemClass : MailItem, IWindowedItem
    {
        private readonly ApplicationClass application;
        private ItemEvents_10_CloseEventHandler close;
        private InspectorClass window;

        public MailItemClass(ApplicationClass application)
        {
            if (application == null)
            {
                throw new ArgumentNullException("application");
            }
            this.application = application;
            Recipients = new RecipientsClass(application);
            Attachments = new AttachmentsClass();
            PropertyAccessor = new PropertyAccessorClass();
            Subject = string.Empty;
            SenderName = string.Empty;
            SenderEmailAddress = string.Empty;
            SenderEmailType = string.Empty;
        }

        public Application Application
        {
            get { return application; }
        }

        public RecipientsClass Recipients { get; private set; }
        public AttachmentsClass Attachments { get; private set; }
        public PropertyAccessorClass PropertyAccessor { get; private set; }

        Recipients _MailItem.Recipients
        {
            get { return Recipients; }
        }

        Attachments _MailItem.Attachments
        {
            get { return Attachments; }
        }

        PropertyAccessor _MailItem.PropertyAccessor
        {
            get { return PropertyAccessor; }
        }

        public bool Sent { get; set; }
        public string SenderName { get; set; }
        public string SenderEmailAddress { get; set; }
        /// <summary>"SMTP" or "EX" as in Outlook.</summary>
        public string SenderEmailType { get; set; }
        public string Subject { get; set; }

        /// <summary>The addresses of the olTo recipients, joined by "; ".</summary>
        public string To
        {
            get
            {
                List<string> addresses = new List<string>();
                foreach (RecipientClass recipient in Recipients)
                {
                    if (recipient.Type == (int)OlMailRecipientType.olTo)
                    {
                        addresses.Add(recipient.Address);
                    }
                }
                return string.Join("; ", addresses.ToArray());
            }
        }

        public event ItemEvents_10_OpenEventHandler Open;

        event ItemEvents_10_CloseEventHandler ItemEvents_10_Event.Close
        {
            add { close += value; }
            remove { close -= value; }
        }

        /// <summary>Opens the mail in an inspector, or activates the one already open.</summary>
        public void Display(object Modal)
        {
            ItemWindows.Display(application, this, this);
        }

        InspectorClass IWindowedItem.Window
        {
            get { return window; }
            set { window = value; }
        }

        bool IWindowedItem.RaiseOpen()
        {
            bool cancel = false;
            EventSink.Raise(Open, "MailItem.Open", h => h(ref cancel));
            return cancel;
        }

        bool IWindowedItem.RaiseClose()
        {
            bool cancel = false;
            EventSink.Raise(close, "MailItem.Close", h => h(ref cancel));
            return cancel;
        }
    }

    /// <summary>The recipients of a mail, 1-based.</summary>
    public class RecipientsClass : Recipients
    {
        private readonly Application application;
        private readonly List<RecipientClass> list = new List<RecipientClass>();

        public RecipientsClass(Application application)
        {
            this.application = application;
        }

        public int Count
        {
            get { return list.Count; }
        }

        /// <summary>Adds a recipient (name and address both set to Name, Type olTo).</summary>
        public RecipientClass Add(string Name)
        {
            return Add(new RecipientClass(application, Name, Name));
        }

        Recipient Recipients.Add(string Name)
        {
            return Add(Name);
        }

        /// <summary>Host helper: adds a prepared recipient.</summary>
        public RecipientClass Add(RecipientClass recipient)
        {
            if (recipient == null)
            {
                throw new ArgumentNullException("recipient");
            }
            list.Add(recipient);
            return recipient;
        }

        public void Remove(int Index)
        {
            list.RemoveAt(OneBased.Index(Index, list.Count));
        }

        public bool ResolveAll()
        {
            foreach (RecipientClass recipient in list)
            {
                recipient.Resolve();
            }
            return true;
        }

        public IEnumerator GetEnumerator()
        {
            return list.ToArray().GetEnumerator();
        }
    }

    /// <summary>A recipient; Name and Address are those of its AddressEntry.</summary>
    public class RecipientClass : Recipient
    {
        public RecipientClass(Application application, string name, string address)
        {
            Application = application;
            AddressEntry = new AddressEntryClass(application, name, address);
            Type = (int)OlMailRecipientType.olTo;
            DisplayType = OlDisplayType.olUser;
        }

        public Application Application { get; private set; }

        public string Address
        {
            get { return AddressEntry.Address; }
            set { AddressEntry.Address = value; }
        }

        public AddressEntryClass AddressEntry { get; set; }

        AddressEntry Recipient.AddressEntry
        {
            get { return AddressEntry; }
        }

        /// <summary>olUser by default.</summary>
        public OlDisplayType DisplayType { get; set; }

        /// <summary>An OlMailRecipientType value; olTo by default.</summary>
        public int Type { get; set; }

        public bool Resolve()
        {
            return true;
        }
    }

    public class AddressEntryClass : AddressEntry
    {
        public AddressEntryClass(Application application, string name, string address)
            : this(application, name, address, "SMTP")
        {
        }

        public AddressEntryClass(Application application, string name, string address, string type)
        {
            Application = application;
            Name = name ?? string.Empty;
            Address = address ?? string.Empty;
            Type = type ?? string.Empty;
            AddressEntryUserType = OlAddressEntryUserType.olSmtpAddressEntry;
        }

        public Application Application { get; private set; }
        public string Name { get; set; }
        public string Address { get; set; }
        /// <summary>"SMTP" by default; "EX" for an Exchange entry.</summary>
        public string Type { get; set; }
        public OlAddressEntryUserType AddressEntryUserType { get; set; }

        /// <summary>The members of a distribution list; null (the stand-in has no address-book lists).</summary>
        public AddressEntries Members
        {
            get { return null; }
        }
    }

    public class AttachmentsClass : Attachments
    {
        private readonly List<AttachmentClass> list = new List<AttachmentClass>();

        /// <summary>Host helper.</summary>
        public AttachmentClass Add(AttachmentClass attachment)
        {
            if (attachment == null)
            {
                throw new ArgumentNullException("attachment");
            }
            list.Add(attachment);
            return attachment;
        }

        /// <summary>Host helper.</summary>
        public AttachmentClass Add(string fileName, byte[] data)
        {
            return Add(new AttachmentClass(fileName, data));
        }

        public IEnumerator GetEnumerator()
        {
            return list.ToArray().GetEnumerator();
        }
    }

    /// <summary>An attached file held in memory; SaveAsFile writes its bytes.</summary>
    public class AttachmentClass : Attachment
    {
        private readonly byte[] data;

        public AttachmentClass(string fileName, byte[] data)
        {
            FileName = fileName ?? string.Empty;
            this.data = data == null ? new byte[0] : (byte[])data.Clone();
        }

        public string FileName { get; private set; }

        public void SaveAsFile(string Path)
        {
            File.WriteAllBytes(Path, data);
        }
    }

    /// <summary>MAPI properties of an item, stored by schema name.</summary>
    public class PropertyAccessorClass : PropertyAccessor
    {
        /// <summary>PR_TRANSPORT_MESSAGE_HEADERS (string): the internet headers of a received mail.</summary>
        public const string TransportMessageHeaders = "http://schemas.microsoft.com/mapi/proptag/0x007D001E";

        private readonly Dictionary<string, object> properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The stored value; throws as Outlook does when the property is not there.</summary>
        public object GetProperty(string SchemaName)
        {
            object value;
            if (SchemaName != null && properties.TryGetValue(SchemaName, out value))
            {
                return value;
            }
            throw new COMException("The property \"" + SchemaName + "\" is unknown or cannot be found.", unchecked((int)0x8004010F));
        }

        public void SetProperty(string SchemaName, object Value)
        {
            if (SchemaName == null)
            {
                throw new ArgumentNullException("SchemaName");
            }
            properties[SchemaName] = Value;
        }

        /// <summary>Host helper: stores the transport headers with "\r\n" line ends.</summary>
        public void SetTransportHeaders(string headers)
        {
            string text = (headers ?? string.Empty).Replace("\r\n", "\n").Replace("\r", "\n").Replace("\n", "\r\n");
            SetProperty(TransportMessageHeaders, text);
        }
    }
}
