using System;
using System.Collections.Generic;
using System.Reflection;
using Lorvolin.CA.OutlookIntegration2010;
using Lorvolin.CA.OutlookIntegrationCommon.Contact;
using Lorvolin.CA.OutlookIntegrationCommon.Interface;
using Lorvolin.LoggerIF;

namespace Lorvolin.CA.OutlookIntegrationCommon.AddIn
{
    /// <summary>
    /// Builds contact menus: the derived manager reads the Outlook item and hands the people it
    /// finds to the helpers here, which look them up in the contacts in memory and put them into the
    /// current menu. A multi-item selection is gathered in contactListItems / distListItems and
    /// turned into a menu by GetContactMenu.
    /// </summary>
    public abstract class AbstractContactMenuManager
    {
        #region Fields

        /// <summary>
        /// The add-in: its Controller is handed to each menu, its OutlookContactManager searched.
        /// </summary>
        protected ThisAddIn thisAddIn;

        /// <summary>
        /// The menu built last.
        /// </summary>
        protected IContactMenu contactMenu;

        /// <summary>
        /// The contacts of a multi-item selection.
        /// </summary>
        protected List<IContactContextMenu> contactListItems = new List<IContactContextMenu>();

        /// <summary>
        /// The distribution lists of a multi-item selection.
        /// </summary>
        protected List<IContactContextMenu> distListItems = new List<IContactContextMenu>();

        /// <summary>
        /// The IContactMenu class each new menu is made of.
        /// </summary>
        private Type contactMenuType;

        #endregion

        #region Constructor

        protected AbstractContactMenuManager(ThisAddIn thisAddIn, Type contactMenuType)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            this.thisAddIn = thisAddIn;
            this.contactMenuType = contactMenuType;
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        #endregion

        #region Abstract Methods

        public abstract IContactMenu PopulateContactMenu(object outlookObject);

        public abstract void PopulateContactMenuForContacts(object outlookObject);

        #endregion

        #region Public Methods

        /// <summary>
        /// Forgets the gathered multi-item selection.
        /// </summary>
        public void ClearListItems()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            this.contactListItems.Clear();
            this.distListItems.Clear();
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// A new menu of the gathered multi-item selection: its contacts, then its distribution lists.
        /// </summary>
        public IContactMenu GetContactMenu()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            this.contactMenu = InstantiateContactMenu();
            this.contactMenu.SetController(this.thisAddIn.Controller);
            foreach (IContactContextMenu contact in this.contactListItems)
            {
                InsertRecipient(contact);
            }
            foreach (IContactContextMenu contact in this.distListItems)
            {
                InsertRecipient(contact);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return this.contactMenu;
        }

        #endregion

        #region Protected Methods

        protected IContactMenu InstantiateContactMenu()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            IContactMenu menu = (IContactMenu)Activator.CreateInstance(this.contactMenuType);
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return menu;
        }

        /// <summary>
        /// Empties the current menu's people.
        /// </summary>
        protected void ClearContextMenu()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            if (null != this.contactMenu)
            {
                this.contactMenu.SenderList.Clear();
                this.contactMenu.RecipientList.Clear();
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// The contacts in memory that have the number (digits compared); empty when none has it.
        /// </summary>
        protected List<IContactContextMenu> GetOutlookContacts(string phoneNumber)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            List<IContactContextMenu> contacts = this.thisAddIn.OutlookContactManager.GetAllOutlookContactInfoByNumber(phoneNumber);
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return contacts;
        }

        /// <summary>
        /// The contacts in memory that have either address. When none has it, one entry with the
        /// name and the address (the SMTP form when there is one) stands for the person.
        /// </summary>
        protected List<IContactContextMenu> SearchContactList(string name, string emailAddress, string smtpAddress)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            List<IContactContextMenu> contacts = this.thisAddIn.OutlookContactManager.GetAllOutlookContactInfoByEmailAddress(emailAddress, smtpAddress);
            if (0 == contacts.Count)
            {
                OutlookContactInfo person = new OutlookContactInfo();
                person.Name = name;
                person.Email1 = !string.IsNullOrEmpty(smtpAddress) ? smtpAddress : emailAddress;
                contacts.Add(person);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return contacts;
        }

        protected void InsertSenderList(List<IContactContextMenu> contacts)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            this.contactMenu.SenderList.AddRange(contacts);
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        protected void InsertRecipientList(List<IContactContextMenu> contacts)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            this.contactMenu.RecipientList.AddRange(contacts);
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Adds one person. A person that is not an Outlook contact (a list member known only by
        /// name and address) is looked up by its address, so a member who is a contact shows the
        /// contact.
        /// </summary>
        protected void InsertRecipient(IContactContextMenu contact)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            if (!contact.Saved && !string.IsNullOrEmpty(contact.Email1))
            {
                InsertRecipientList(SearchContactList(contact.Name, contact.Email1, contact.Email1));
            }
            else
            {
                this.contactMenu.RecipientList.Add(contact);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        #endregion
    }
}
