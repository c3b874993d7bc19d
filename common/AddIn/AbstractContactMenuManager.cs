using System;
using System.Collections.Generic;
using Lorvolin.CA.OutlookIntegrationCommon.Interface;
namespace Lorvolin.CA.OutlookIntegrationCommon.AddIn
{
    // SKELETON: to be implemented (issue 6)
    public abstract class AbstractContactMenuManager
    {
        protected Lorvolin.CA.OutlookIntegration2010.ThisAddIn thisAddIn;
        protected IContactMenu contactMenu;
        protected List<IContactContextMenu> contactListItems = new List<IContactContextMenu>();
        protected List<IContactContextMenu> distListItems = new List<IContactContextMenu>();
        private Type contactMenuType;
        protected AbstractContactMenuManager(Lorvolin.CA.OutlookIntegration2010.ThisAddIn thisAddIn, Type contactMenuType) { this.thisAddIn = thisAddIn; this.contactMenuType = contactMenuType; }
        public abstract IContactMenu PopulateContactMenu(object outlookObject);
        public abstract void PopulateContactMenuForContacts(object outlookObject);
        public void ClearListItems() { }
        public IContactMenu GetContactMenu() { return contactMenu; }
        protected IContactMenu InstantiateContactMenu() { return (IContactMenu)Activator.CreateInstance(contactMenuType); }
        protected void ClearContextMenu() { }
        protected List<IContactContextMenu> GetOutlookContacts(string phoneNumber) { return new List<IContactContextMenu>(); }
        protected List<IContactContextMenu> SearchContactList(string name, string emailAddress, string smtpAddress) { return new List<IContactContextMenu>(); }
        protected void InsertSenderList(List<IContactContextMenu> contacts) { }
        protected void InsertRecipientList(List<IContactContextMenu> contacts) { }
        protected void InsertRecipient(IContactContextMenu contact) { }
    }
}
