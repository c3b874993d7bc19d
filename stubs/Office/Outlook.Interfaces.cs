// STAND-IN, not the real assembly: a small plain replacement for Outlook's object model
// (Microsoft.Office.Interop.Outlook) so the add-in builds and runs on Mono without Outlook or COM.
// It declares only the types and members the add-in and its host use, under the names Outlook uses.
using System;
using System.Collections;

namespace Microsoft.Office.Interop.Outlook
{
    // ---------------------------------------------------------------- enums (values as Outlook has them)

    public enum OlItemType
    {
        olMailItem = 0,
        olContactItem = 2
    }

    public enum OlDefaultFolders
    {
        olFolderContacts = 10
    }

    public enum OlInspectorClose
    {
        olDiscard = 1
    }

    public enum OlMailRecipientType
    {
        olTo = 1,
        olCC = 2,
        olBCC = 3
    }

    public enum OlDisplayType
    {
        olUser = 0,
        olDistList = 1
    }

    public enum OlAddressEntryUserType
    {
        olExchangeUserAddressEntry = 0,
        olSmtpAddressEntry = 30
    }

    // ---------------------------------------------------------------- event delegates

    public delegate void InspectorsEvents_NewInspectorEventHandler(Inspector Inspector);
    public delegate void ExplorersEvents_NewExplorerEventHandler(Explorer Explorer);

    public delegate void ExplorerEvents_10_ActivateEventHandler();
    public delegate void ExplorerEvents_10_CloseEventHandler();
    public delegate void ExplorerEvents_10_SelectionChangeEventHandler();

    public delegate void InspectorEvents_10_ActivateEventHandler();
    public delegate void InspectorEvents_10_CloseEventHandler();

    public delegate void ItemEvents_10_OpenEventHandler(ref bool Cancel);
    public delegate void ItemEvents_10_CloseEventHandler(ref bool Cancel);

    public delegate void ItemsEvents_ItemAddEventHandler(object Item);
    public delegate void ItemsEvents_ItemChangeEventHandler(object Item);

    public delegate void MAPIFolderEvents_12_BeforeItemMoveEventHandler(object Item, MAPIFolder MoveTo, ref bool Cancel);

    // ---------------------------------------------------------------- event interfaces

    public interface InspectorsEvents_Event
    {
        event InspectorsEvents_NewInspectorEventHandler NewInspector;
    }

    public interface ExplorersEvents_Event
    {
        event ExplorersEvents_NewExplorerEventHandler NewExplorer;
    }

    public interface ExplorerEvents_10_Event
    {
        event ExplorerEvents_10_ActivateEventHandler Activate;
        event ExplorerEvents_10_CloseEventHandler Close;
        event ExplorerEvents_10_SelectionChangeEventHandler SelectionChange;
    }

    public interface InspectorEvents_10_Event
    {
        event InspectorEvents_10_ActivateEventHandler Activate;
        event InspectorEvents_10_CloseEventHandler Close;
    }

    public interface ItemEvents_10_Event
    {
        event ItemEvents_10_OpenEventHandler Open;
        event ItemEvents_10_CloseEventHandler Close;
    }

    public interface ItemsEvents_Event
    {
        event ItemsEvents_ItemAddEventHandler ItemAdd;
        event ItemsEvents_ItemChangeEventHandler ItemChange;
    }

    public interface MAPIFolderEvents_12_Event
    {
        event MAPIFolderEvents_12_BeforeItemMoveEventHandler BeforeItemMove;
    }

    // ---------------------------------------------------------------- application and session

    public interface _Application
    {
        NameSpace GetNamespace(string Type);
        object CreateItem(OlItemType ItemType);
        NameSpace Session { get; }
        Inspectors Inspectors { get; }
        Explorers Explorers { get; }
        Explorer ActiveExplorer();
    }

    /// <summary>
    /// A plain interface with no COM attributes or coclass: `new Application()` does not compile
    /// here, as it does against Outlook's interop assembly. An object converts to any of these
    /// types only when its .NET class implements it.
    /// </summary>
    public interface Application : _Application
    {
    }

    public interface NameSpace
    {
        Recipient CreateRecipient(string RecipientName);
        /// <summary>
        /// EntryIDStore must be passed here, while Outlook's interop assembly marks it optional, so
        /// callers there may leave it out.
        /// </summary>
        object GetItemFromID(string EntryIDItem, object EntryIDStore);
        MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType);
    }

    // ---------------------------------------------------------------- folders and items

    public interface MAPIFolder
    {
        Items Items { get; }
        string StoreID { get; }
    }

    public interface Folder : MAPIFolder, MAPIFolderEvents_12_Event
    {
    }

    public interface Items : IEnumerable, ItemsEvents_Event
    {
        int Count { get; }
        object this[object Index] { get; }
    }

    // ---------------------------------------------------------------- windows

    public interface Explorers : ExplorersEvents_Event
    {
        int Count { get; }
    }

    public interface _Explorer
    {
        Microsoft.Office.Core.CommandBars CommandBars { get; }
        Selection Selection { get; }
        void Close();
        void Activate();
    }

    public interface Explorer : _Explorer, ExplorerEvents_10_Event
    {
    }

    public interface Selection
    {
        int Count { get; }
        object this[object Index] { get; }
    }

    public interface Inspectors : IEnumerable, InspectorsEvents_Event
    {
        int Count { get; }
    }

    public interface _Inspector
    {
        object CurrentItem { get; }
        Microsoft.Office.Core.CommandBars CommandBars { get; }
        void Close(OlInspectorClose SaveMode);
    }

    public interface Inspector : _Inspector, InspectorEvents_10_Event
    {
    }

    // ---------------------------------------------------------------- mail

    public interface _MailItem
    {
        Application Application { get; }
        Attachments Attachments { get; }
        Recipients Recipients { get; }
        bool Sent { get; }
        string SenderName { get; }
        string SenderEmailAddress { get; }
        string SenderEmailType { get; }
        PropertyAccessor PropertyAccessor { get; }
        string Subject { get; set; }
        string To { get; }
        /// <summary>
        /// Modal is required here, while Outlook's interop assembly marks it optional, so callers
        /// there may call Display() with no argument.
        /// </summary>
        void Display(object Modal);
    }

    public interface MailItem : _MailItem, ItemEvents_10_Event
    {
    }

    public interface Attachments : IEnumerable
    {
    }

    public interface Attachment
    {
        string FileName { get; }
        void SaveAsFile(string Path);
    }

    public interface PropertyAccessor
    {
        object GetProperty(string SchemaName);
    }

    // ---------------------------------------------------------------- contacts

    public interface _ContactItem
    {
        Application Application { get; }
        string EntryID { get; }
        DateTime CreationTime { get; }
        bool Saved { get; }

        string FullName { get; set; }
        string FileAs { get; set; }
        string CustomerID { get; set; }

        string Email1Address { get; set; }
        string Email1AddressType { get; set; }
        string Email2Address { get; set; }
        string Email2AddressType { get; set; }
        string Email3Address { get; set; }
        string Email3AddressType { get; set; }

        string AssistantTelephoneNumber { get; set; }
        string BusinessTelephoneNumber { get; set; }
        string Business2TelephoneNumber { get; set; }
        string CallbackTelephoneNumber { get; set; }
        string CarTelephoneNumber { get; set; }
        string CompanyMainTelephoneNumber { get; set; }
        string HomeTelephoneNumber { get; set; }
        string Home2TelephoneNumber { get; set; }
        string ISDNNumber { get; set; }
        string MobileTelephoneNumber { get; set; }
        string OtherTelephoneNumber { get; set; }
        string PrimaryTelephoneNumber { get; set; }

        void Save();
        void Display(object Modal);
        void Close(OlInspectorClose SaveMode);
    }

    public interface ContactItem : _ContactItem, ItemEvents_10_Event
    {
    }

    public interface DistListItem
    {
        int MemberCount { get; }
        Recipient GetMember(int Index);
    }

    // ---------------------------------------------------------------- recipients and address book

    public interface Recipient
    {
        Application Application { get; }
        string Address { get; }
        AddressEntry AddressEntry { get; }
        OlDisplayType DisplayType { get; }
        int Type { get; set; }
        bool Resolve();
    }

    public interface Recipients : IEnumerable
    {
        int Count { get; }
        Recipient Add(string Name);
        void Remove(int Index);
        bool ResolveAll();
    }

    public interface AddressEntry
    {
        Application Application { get; }
        string Address { get; }
        string Name { get; }
        string Type { get; }
        AddressEntries Members { get; }
        OlAddressEntryUserType AddressEntryUserType { get; }
    }

    public interface AddressEntries : IEnumerable
    {
    }
}
