/*
 * Keeps an in-memory copy of the default Outlook contacts folder and answers phone-number-to-name
 * queries from it. GetOutlookContacts opens the folder, shows a progress box and starts an STA
 * background thread. That thread runs LoadOutlookContacts, which converts ContactItem entries into
 * OutlookContactInfo up to the base class cap, stores them, and posts cleanup back to the UI
 * thread. The folder's item add, change and move events keep the stored copy in step afterwards.
 * Deinitialize undoes all of this in reverse: it unhooks events, stops any running load, clears
 * the list and releases the COM objects.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Interop.Outlook;
using Lorvolin.LoggerIF;
using Lorvolin.CA.OutlookIntegrationCommon.AddIn;
using Lorvolin.CA.OutlookIntegrationCommon.Contact;
using Lorvolin.CA.OutlookIntegrationCommon.Interface;
using Lorvolin.CA.OutlookIntegrationCommon.Language;
using Lorvolin.CA.OutlookIntegrationCommon.Common;
using Lorvolin.CA.OutlookIntegrationDataContracts;
using Lorvolin.CA.OutlookIntegrationCommon.Connection;
using Lorvolin.CA.OutlookIntegrationCommon.Common.MessageBox;
using Outlook = Microsoft.Office.Interop.Outlook;
using Exception = System.Exception;

namespace Lorvolin.CA.OutlookIntegration2010.AddIn
{
    /// <summary>
    /// This class manages all outlook contact items
    /// </summary>
    public partial class OutlookContactManager : AbstractOutlookContactManager
    {
        /// <summary>
        /// The add-in host; its Application opens the folder and resolves entry IDs, and its
        /// Controller's UIThreadAccessor marshals work back to the UI thread.
        /// </summary>
        private ThisAddIn thisAddIn = null;
        /// <summary>
        /// The default contacts folder; its StoreID scopes the lookups in
        /// GetOutlookContactItemByEntryId, and while it is null that method returns null.
        /// </summary>
        private Outlook.Folder contactFolder = null;
        /// <summary>
        /// The folder's Items collection, enumerated by the loader thread and used as the event
        /// source once ConnectEvents runs.
        /// </summary>
        private Outlook.Items contactItems = null;
        private Outlook.Application outlookApplication = null;
        /// <summary>
        /// The loader thread; GetOutlookContacts sets it, LoadOutlookContacts clears it on the UI
        /// thread after joining, and UnloadOutlookContacts aborts it if it is still alive.
        /// </summary>
        private Thread retrieveContactThread = null;

        /// <summary>
        /// Only keeps the host reference; loading begins later in GetOutlookContacts.
        /// </summary>
        public OutlookContactManager(ThisAddIn thisAddIn)
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            this.thisAddIn = thisAddIn;
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Events are unhooked first so no handler can touch the list while it is being cleared.
        /// The load is stopped before contactItems is released because the loader enumerates that
        /// collection. Any exception is logged and skips every later step.
        /// </summary>
        public override void Deinitialize()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            try
            {
                // Disconnect event handlers
                this.DisconnectEvents();

                // Unload all contacts
                this.UnloadOutlookContacts();

                // Release COM reference count
                Marshal.ReleaseComObject(this.contactItems);
                // Each field is set to null after its release so that no one uses the released COM
                // wrapper afterwards.
                this.contactItems = null;
                Marshal.ReleaseComObject(this.contactFolder);
                this.contactFolder = null;
                Marshal.ReleaseComObject(this.outlookApplication);
                this.outlookApplication = null;
                // The host reference is dropped last because UnloadOutlookContacts and the
                // handlers above still reach it.
                this.thisAddIn = null;

                // Disconnect event handlers of query contact old way
                DataConnectorManager.Instance.ContactConnector.NotifyGetOutlookContactName -= new GetOutlookContactNameEventHandler(ContactConnector_NotifyGetOutlookContactName);
                // Both name-query handlers are detached, so the connector stops asking this
                // instance for names.
                DataConnectorManager.Instance.ContactConnector.NotifyGetOutlookContactNameList -= new GetOutlookContactNameListEventHandler(ContactConnector_NotifyGetOutlookContactNameList);
            }
            catch (Exception ex)
            {
                ErrorLog.Instance.Error(System.Reflection.MethodBase.GetCurrentMethod(), ex.Message, ex);
            }
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Resolves the entry ID within the contacts folder's store and returns it only if it is a
        /// ContactItem; otherwise it returns null, as it also does before the folder is loaded or
        /// when the lookup throws.
        /// </summary>
        public override object GetOutlookContactItemByEntryId(string entryId)
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            try
            {
                if (null != this.contactFolder)
                {
                    // If the item exists but is not a contact (for example a distribution list),
                    // the as-cast yields null and that null is returned.
                    ContactItem contactItem = this.thisAddIn.Application.Session.GetItemFromID(entryId, this.contactFolder.StoreID) as ContactItem;
                    DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
                    return contactItem;
                }
            }
            catch (Exception ex)
            {
                ErrorLog.Instance.Error(System.Reflection.MethodBase.GetCurrentMethod(), ex.Message, ex);
            }
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
            return null;
        }

        #region Private methods
        /// <summary>
        /// Convert utility functions
        /// </summary>
        /// <param name="recipient"></param>
        /// <returns></returns>
        public static OutlookContactInfo Convert(Microsoft.Office.Interop.Outlook.Recipient recipient)
        {
            // A null recipient still yields a non-null, empty OutlookContactInfo.
            OutlookContactInfo outlookContactInfo = new OutlookContactInfo();
            if (null != recipient)
            {
                // Only the name and the first email are filled; the address is converted using the
                // entry's own address type.
                outlookContactInfo.Name = recipient.AddressEntry.Name;
                outlookContactInfo.Email1 = ConvertEmailAddressToSMTPType(recipient.Application, recipient.AddressEntry.Type, recipient.AddressEntry.Address);
            }
            return outlookContactInfo;
        }

        /// <summary>
        /// Convert utility functions
        /// </summary>
        /// <param name="contactItem"></param>
        /// <returns></returns>
        public static OutlookContactInfo Convert(Microsoft.Office.Interop.Outlook._ContactItem contactItem)
        {
            // A null contact also gives an empty info, with Saved left at its default.
            OutlookContactInfo outlookContactInfo = new OutlookContactInfo();
            if (null != contactItem)
            {
                // The EntryId is the key that the change and move handlers later use to find this
                // entry in the stored list.
                outlookContactInfo.EntryId = contactItem.EntryID;
                // FullName and FileAs are different, FileAs is configurable by Outlook user and it should be the display name of the Contact
                outlookContactInfo.Name = !string.IsNullOrEmpty(contactItem.FileAs) ? contactItem.FileAs : contactItem.FullName;
                // Each of the three addresses is converted with its own type field, so an
                // Exchange-style address and an SMTP address on one contact are each handled
                // correctly.
                outlookContactInfo.Email1 = ConvertEmailAddressToSMTPType(contactItem.Application, contactItem.Email1AddressType, contactItem.Email1Address);
                outlookContactInfo.Email2 = ConvertEmailAddressToSMTPType(contactItem.Application, contactItem.Email2AddressType, contactItem.Email2Address);
                outlookContactInfo.Email3 = ConvertEmailAddressToSMTPType(contactItem.Application, contactItem.Email3AddressType, contactItem.Email3Address);
                // Phone numbers are copied exactly as Outlook stores them; the number lookups in
                // the base class match against these strings.
                outlookContactInfo.PhoneAssistant = contactItem.AssistantTelephoneNumber;
                outlookContactInfo.PhoneBusiness = contactItem.BusinessTelephoneNumber;
                outlookContactInfo.PhoneBusiness2 = contactItem.Business2TelephoneNumber;
                outlookContactInfo.PhoneCallback = contactItem.CallbackTelephoneNumber;
                outlookContactInfo.PhoneCar = contactItem.CarTelephoneNumber;
                outlookContactInfo.PhoneCompanyMain = contactItem.CompanyMainTelephoneNumber;
                outlookContactInfo.PhoneHome = contactItem.HomeTelephoneNumber;
                outlookContactInfo.PhoneHome2 = contactItem.Home2TelephoneNumber;
                outlookContactInfo.PhoneISDNNumber = contactItem.ISDNNumber;
                outlookContactInfo.PhoneMobile = contactItem.MobileTelephoneNumber;
                outlookContactInfo.PhoneOther = contactItem.OtherTelephoneNumber;
                outlookContactInfo.PhonePrimary = contactItem.PrimaryTelephoneNumber;
                outlookContactInfo.CreationTime = contactItem.CreationTime;
                // Every item converted from a ContactItem is flagged as saved.
                outlookContactInfo.Saved = true;
            }
            return outlookContactInfo;
        }

        /// <summary>
        /// Convert email address into SMTP type
        /// </summary>
        /// <param name="application"></param>
        /// <param name="emailAddressType"></param>
        /// <param name="emailAddress"></param>
        /// <returns></returns>
        public static string ConvertEmailAddressToSMTPType(Outlook.Application application, string emailAddressType, string emailAddress)
        {
            // All address conversion goes through the shared ExchangeServerWrapper instance, which
            // receives the application so it can resolve the address.
            return ExchangeServerWrapper.Instance.ConvertToSMTP(application, emailAddressType, emailAddress);
        }

        /// <summary>
        /// Runs on the UI thread and returns once the loader has started. The progress box it opens
        /// is closed by the loader's final UI callback, or by the catch block here if the thread
        /// never starts.
        /// </summary>
        private void GetOutlookContacts()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            try
            {
                MessageBoxManager.Instance.ShowModelessMessageBox(OILanguageController.GetInstance.InfoMessage.Category, OILanguageController.GetInstance.InfoMessage.RetrievingContact, OILanguageController.GetInstance.Common.LorvolinPBX);
                // A failure here leaves contactItems as it was, so the finally block does not hook
                // events on a folder that did not open.
                this.contactFolder = this.thisAddIn.Application.GetNamespace("MAPI").GetDefaultFolder(Outlook.OlDefaultFolders.olFolderContacts) as Outlook.Folder;
                this.contactItems = this.contactFolder.Items;
                // The capacity passed to the base class is the folder's raw item count, which
                // includes any items that are not contacts.
                base.SetOutlookContactItemsCapacity(this.contactItems.Count);
                DebugLog.Instance.Info(System.Reflection.MethodBase.GetCurrentMethod(), "Contacts folder has total " + this.contactItems.Count.ToString() +  " items");

                // Load OutlookContacts in background thread for responsive performance
                this.retrieveContactThread = new Thread(() => this.LoadOutlookContacts());
                // The apartment state must be set before Start; setting it on a running thread
                // throws. The thread is marked STA so the COM calls made by the loader run on an
                // STA thread.
                this.retrieveContactThread.SetApartmentState(ApartmentState.STA);
                // Marking the thread as background means it does not keep the process alive if
                // Outlook exits during the load.
                this.retrieveContactThread.IsBackground = true;
                this.retrieveContactThread.Start();
            }
            catch (Exception ex)
            {
                ErrorLog.Instance.Error(System.Reflection.MethodBase.GetCurrentMethod(), ex.Message, ex);
                // The loader's finally block closes the box only once it has run, so when starting
                // fails it has to be closed here.
                MessageBoxManager.Instance.CloseModelessMessageBox();
            }
            finally
            {
                // Events are hooked even when starting the thread failed, provided the Items
                // collection was obtained, so later changes are still tracked.
                if (null != this.contactItems)
                {
                    // Handle events
                    this.ConnectEvents();
                }
            }
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Runs on the loader thread. The result reaches the base class in a single
        /// SetOutlookContactItems call, and both follow-up actions are posted to the UI thread.
        /// </summary>
        private void LoadOutlookContacts()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            // Declared outside the try so the posted closure in the finally block can read it; if
            // the load throws, it stays false and no limit message is shown.
            bool limitReached = false;
            try
            {
                // The elements in contactItems is 1-based
                List<IContactContextMenu> contactsInfo = new List<IContactContextMenu>(MaxOutlookContactItems);
                // The loop stops once the list holds one more than the cap, or when the items run
                // out. Example with a cap of 3: a folder of 5 contacts fills 4 and stops, while a
                // folder of exactly 3 ends at i = 4 with no overflow.
                for (int i = 1; contactsInfo.Count <= MaxOutlookContactItems && !(i > this.contactItems.Count); i++)
                {
                    // Folder items that are not ContactItem are skipped and do not count toward
                    // the cap.
                    ContactItem contactItem = this.contactItems[i] as ContactItem;
                    if (null != contactItem)
                    {
                        contactsInfo.Add(Convert(contactItem) as IContactContextMenu);
                    }
                }
                // A contact past the 5000th only tells that the folder holds more; it is not kept.
                limitReached = contactsInfo.Count > MaxOutlookContactItems;
                if (limitReached)
                {
                    // The extra entry sits at index MaxOutlookContactItems, so removing it leaves
                    // exactly the cap.
                    contactsInfo.RemoveAt(MaxOutlookContactItems);
                }

                // Populate the loaded contacts into memory
                base.SetOutlookContactItems(contactsInfo);
                DebugLog.Instance.Info(System.Reflection.MethodBase.GetCurrentMethod(), "Total contacts loaded into memory = " + base.TotalOutlookContactItems().ToString() + " items");
                
                // Join and release the background thread on the UI thread
                this.thisAddIn.Controller.UIThreadAccessor.BeginInvoke(new MethodInvoker(() =>
                {
                    // This is posted while the worker is still finishing, so Join waits only until
                    // LoadOutlookContacts returns. After that the field is cleared so
                    // UnloadOutlookContacts sees no thread.
                    this.retrieveContactThread.Join();
                    this.retrieveContactThread = null;
                }));
            }
            catch (Exception ex)
            {
                // On failure nothing is stored and the thread field is not cleared here, but the
                // progress box is still closed by the finally block.
                ErrorLog.Instance.Error(System.Reflection.MethodBase.GetCurrentMethod(), ex.Message, ex);
            }
            finally
            {
                // Close the progress message on the UI thread
                this.thisAddIn.Controller.UIThreadAccessor.BeginInvoke(new MethodInvoker(() =>
                {
                    // Runs on the UI thread, which owns the modeless box; the limit notice is
                    // modal and comes after the progress box is closed.
                    MessageBoxManager.Instance.CloseModelessMessageBox();
                    // The load stopped at the cap, so the user is told not all contacts are in
                    // memory.
                    if (limitReached)
                    {
                        MessageBoxManager.Instance.ShowModalMessageBox(OILanguageController.GetInstance.InfoMessage.Category,
                            OILanguageController.GetInstance.InfoMessage.ContactLimitReached, MessageBoxForm.ButtonType.OK, MessageBoxForm.IconType.Information);
                    }
                }));
            }
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        #region Handle Contact item change event
        /// <summary>
        /// Cancel is never set, so the move goes ahead. The contact only leaves the cached list,
        /// and only the first entry with a matching EntryID is removed.
        /// </summary>
        private void ContactFolder_BeforeItemMove(object Item, Microsoft.Office.Interop.Outlook.MAPIFolder MoveTo, ref bool Cancel)
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            try
            {
                ContactItem contactItem = Item as ContactItem;
                if (null != contactItem)
                {
                    // Remove the moved contact from memory
                    base.RemoveFirstOutlookContactItemByEntryId(contactItem.EntryID);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.Instance.Error(System.Reflection.MethodBase.GetCurrentMethod(), ex.Message, ex);
            }
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// The changed item is converted again from scratch, and the first stored entry with the
        /// same EntryID is replaced by it.
        /// </summary>
        private void ContactItems_ItemChange(object Item)
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            try
            {
                ContactItem contactItem = Item as ContactItem;
                if (null != contactItem)
                {
                    OutlookContactInfo outlookContactInfo = Convert(contactItem);
                    base.UpdateFirstOutlookContactItemByEntryId(outlookContactInfo.EntryId, outlookContactInfo as IContactContextMenu);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.Instance.Error(System.Reflection.MethodBase.GetCurrentMethod(), ex.Message, ex);
            }
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// New contacts are appended one at a time through the base class, which can refuse when
        /// its buffer is full.
        /// </summary>
        private void ContactItems_ItemAdd(object Item)
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            try
            {
                ContactItem contactItem = Item as ContactItem;
                if (null != contactItem)
                {
                    OutlookContactInfo outlookContactInfo = Convert(contactItem);
                    // A false result means the contact was not stored; this is only logged as a
                    // warning, and no message is shown to the user.
                    if (!base.AddOutlookContactItem(outlookContactInfo as IContactContextMenu))
                    {
                        ErrorLog.Instance.Warning(System.Reflection.MethodBase.GetCurrentMethod(), "Outlook contacts buffer is full, not able to add the new contact");
                    }
                    else
                    {
                        DebugLog.Instance.Info(System.Reflection.MethodBase.GetCurrentMethod(), "Contact ("
                            + outlookContactInfo.Name + ") added into memory");
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.Instance.Error(System.Reflection.MethodBase.GetCurrentMethod(), ex.Message, ex);
            }
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }
        #endregion

        /// <summary>
        /// Stops a load that is still running first, then clears the list, so that load cannot
        /// fill it again.
        /// </summary>
        private void UnloadOutlookContacts()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            try
            {
                // A thread that has already finished, or a field already cleared, skips straight
                // to clearing the list.
                if (null != this.retrieveContactThread)
                {
                    if (this.retrieveContactThread.IsAlive)
                    {
                        // Abort the background thread
                        this.retrieveContactThread.Abort();
                        // Joining after the abort makes sure the loader has ended before the list
                        // is cleared, so it cannot call SetOutlookContactItems afterwards.
                        this.retrieveContactThread.Join();
                    }
                }
                {
                    // Clear outlook contact list
                    base.ClearOutlookContactItems();
                }
            }
            catch (Exception ex)
            {
                ErrorLog.Instance.Error(System.Reflection.MethodBase.GetCurrentMethod(), ex.Message, ex);
            }
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }
        #endregion

        #region Protected/internal methods
        /// <summary>
        /// The four inspector and explorer overrides only log entry and exit; this manager keeps no
        /// per-window state.
        /// </summary>
        public override void AddInspector(object wrappedInspector)
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        public override void RemoveInspector(Guid wrappedInspectorGuid)
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        public override void AddExplorer(object wrappedExplorer)
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        public override void RemoveExplorer(Guid wrappedExplorerGuid)
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }
        #endregion

        #region Old "query and response" way to retrieve Outlook contact name
        /// <summary>
        /// Answers the connector for one number with the name of the first matching contact. When
        /// no contact matches, an empty string is sent, so a reply always goes out.
        /// </summary>
        private void ContactConnector_NotifyGetOutlookContactName(string callerNumber)
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            IContactContextMenu contactInfo = base.GetFirstOutlookContactInfoByNumber(callerNumber);
            if (null != contactInfo)
            {
                DataConnectorManager.Instance.ContactConnector.GetOutlookContactNameResponse(callerNumber, contactInfo.Name);
            }
            else
            {
                DataConnectorManager.Instance.ContactConnector.GetOutlookContactNameResponse(callerNumber, string.Empty);
            }
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Builds a single reply covering every distinct number. For example, ["100", "100", "200"]
        /// gives two keys, each mapped to a name or to an empty string.
        /// </summary>
        private void ContactConnector_NotifyGetOutlookContactNameList(List<string> callerNumbers)
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            // Remove all duplicated numbers from the input
            List<string> uniqueNumbers = callerNumbers.Distinct().ToList();
            // Populate data from local memory
            Dictionary<string, string> names = new Dictionary<string, string>();
            foreach (string number in uniqueNumbers)
            {
                IContactContextMenu contactInfo = base.GetFirstOutlookContactInfoByNumber(number);
                if (null != contactInfo)
                {
                    // Assigning through the indexer rather than Add keeps the dictionary one entry
                    // per number.
                    names[number] = contactInfo.Name;
                }
                else
                {
                    names[number] = string.Empty;
                }
            }
            // The whole map is sent in one response after every number has been resolved.
            DataConnectorManager.Instance.ContactConnector.GetOutlookContactNameListResponse(names);
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }
        #endregion
    }
}
