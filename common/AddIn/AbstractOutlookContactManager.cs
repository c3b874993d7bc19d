using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Lorvolin.CA.OutlookIntegrationCommon.Interface;
using Lorvolin.LoggerIF;

namespace Lorvolin.CA.OutlookIntegrationCommon.AddIn
{
    /// <summary>
    /// Holds the Outlook contacts in memory and answers lookups by phone number, e-mail address and
    /// entry id. The derived manager loads the list on a background thread and keeps it in step with
    /// the Contacts folder; every access goes through one lock, so lookups made on other threads
    /// (the UI thread, the CA link's callbacks) are safe while the loader publishes the list.
    /// </summary>
    public abstract class AbstractOutlookContactManager
    {
        #region Fields

        /// <summary>
        /// The most contacts kept in memory; the derived manager's loader stops there as well.
        /// </summary>
        protected const int MaxOutlookContactItems = 5000;

        /// <summary>
        /// Guards outlookContactItems.
        /// </summary>
        private readonly object outlookContactItemsLock = new object();

        /// <summary>
        /// The contacts in memory, in folder order; added contacts go to the end.
        /// </summary>
        private readonly List<IContactContextMenu> outlookContactItems = new List<IContactContextMenu>();

        #endregion

        #region Abstract Methods

        public abstract void Initialize();

        public abstract void Deinitialize();

        public abstract object GetOutlookContactItemByEntryId(string entryId);

        public abstract void AddInspector(object wrappedInspector);

        public abstract void RemoveInspector(Guid wrappedInspectorGuid);

        public abstract void AddExplorer(object wrappedExplorer);

        public abstract void RemoveExplorer(Guid wrappedExplorerGuid);

        #endregion

        #region Public Methods

        /// <summary>
        /// Every contact one of whose phone numbers has the same digits as the number (spaces,
        /// hyphens, brackets and a leading '+' are ignored on both sides). A number without digits
        /// matches nothing.
        /// </summary>
        public List<IContactContextMenu> GetAllOutlookContactInfoByNumber(string number)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            List<IContactContextMenu> contacts = new List<IContactContextMenu>();
            string digits = GetDigits(number);
            if (digits.Length > 0)
            {
                lock (this.outlookContactItemsLock)
                {
                    contacts.AddRange(this.outlookContactItems.Where(contact => GetPhoneNumbers(contact).Any(phone => GetDigits(phone) == digits)));
                }
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return contacts;
        }

        /// <summary>
        /// Every contact one of whose three e-mail addresses equals one of the addresses (case is
        /// ignored; empty addresses are skipped).
        /// </summary>
        public List<IContactContextMenu> GetAllOutlookContactInfoByEmailAddress(params string[] emailAddresses)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            List<IContactContextMenu> contacts = new List<IContactContextMenu>();
            List<string> addresses = emailAddresses.Where(address => !string.IsNullOrEmpty(address)).ToList();
            if (addresses.Count > 0)
            {
                lock (this.outlookContactItemsLock)
                {
                    contacts.AddRange(this.outlookContactItems.Where(contact =>
                        new string[] { contact.Email1, contact.Email2, contact.Email3 }.Any(email =>
                            addresses.Any(address => string.Equals(email, address, StringComparison.OrdinalIgnoreCase)))));
                }
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return contacts;
        }

        /// <summary>
        /// The phone numbers of a contact that are set, in the order a menu offers them (business
        /// numbers first).
        /// </summary>
        public static List<string> GetPhoneNumbers(IContactContextMenu contact)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            List<string> numbers = new string[]
            {
                contact.PhoneBusiness, contact.PhoneBusiness2, contact.PhoneCompanyMain, contact.PhonePrimary,
                contact.PhoneMobile, contact.PhoneHome, contact.PhoneHome2, contact.PhoneAssistant,
                contact.PhoneCallback, contact.PhoneCar, contact.PhoneISDNNumber, contact.PhoneOther
            }.Where(phone => !string.IsNullOrEmpty(phone)).ToList();
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return numbers;
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// When several contacts share the number, the first one in memory.
        /// </summary>
        protected IContactContextMenu GetFirstOutlookContactInfoByNumber(string number)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            IContactContextMenu contact = GetAllOutlookContactInfoByNumber(number).FirstOrDefault();
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return contact;
        }

        /// <summary>
        /// Reserves room for the folder's items before a load, never more than the 5000 kept.
        /// </summary>
        protected void SetOutlookContactItemsCapacity(int capacity)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            lock (this.outlookContactItemsLock)
            {
                this.outlookContactItems.Capacity = Math.Min(capacity, MaxOutlookContactItems);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Publishes a loaded list in one step: it replaces whatever memory held.
        /// </summary>
        protected void SetOutlookContactItems(List<IContactContextMenu> contacts)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            lock (this.outlookContactItemsLock)
            {
                this.outlookContactItems.Clear();
                this.outlookContactItems.AddRange(contacts);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        protected int TotalOutlookContactItems()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            int total;
            lock (this.outlookContactItemsLock)
            {
                total = this.outlookContactItems.Count;
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return total;
        }

        /// <summary>
        /// Adds a contact at the end; refused (false) once 5000 contacts are in memory.
        /// </summary>
        protected bool AddOutlookContactItem(IContactContextMenu contact)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            bool added = false;
            lock (this.outlookContactItemsLock)
            {
                if (this.outlookContactItems.Count < MaxOutlookContactItems)
                {
                    this.outlookContactItems.Add(contact);
                    added = true;
                }
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return added;
        }

        /// <summary>
        /// Replaces the first contact with the entry id; nothing changes when none has it.
        /// </summary>
        protected void UpdateFirstOutlookContactItemByEntryId(string entryId, IContactContextMenu contact)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            lock (this.outlookContactItemsLock)
            {
                int index = this.outlookContactItems.FindIndex(item => item.EntryId == entryId);
                if (index >= 0)
                {
                    this.outlookContactItems[index] = contact;
                }
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Removes the first contact with the entry id; nothing changes when none has it.
        /// </summary>
        protected void RemoveFirstOutlookContactItemByEntryId(string entryId)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            lock (this.outlookContactItemsLock)
            {
                int index = this.outlookContactItems.FindIndex(item => item.EntryId == entryId);
                if (index >= 0)
                {
                    this.outlookContactItems.RemoveAt(index);
                }
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        protected void ClearOutlookContactItems()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            lock (this.outlookContactItemsLock)
            {
                this.outlookContactItems.Clear();
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The digits of a number, in order, as '0'-'9' (full-width digits included); empty for null.
        /// </summary>
        private static string GetDigits(string number)
        {
            return new string((number ?? string.Empty).Where(char.IsDigit).Select(digit => (char)('0' + (int)char.GetNumericValue(digit))).ToArray());
        }

        #endregion
    }
}
