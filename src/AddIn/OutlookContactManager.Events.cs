using System.Reflection;
using Lorvolin.CA.OutlookIntegrationCommon.Connection;
using Lorvolin.LoggerIF;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace Lorvolin.CA.OutlookIntegration2010.AddIn
{
    public partial class OutlookContactManager
    {
        /// <summary>
        /// Takes the add-in's Outlook application, answers the CA server's contact-name queries from
        /// memory and starts loading the Contacts folder (GetOutlookContacts connects the folder's
        /// events). Deinitialize undoes it.
        /// </summary>
        public override void Initialize()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            try
            {
                this.outlookApplication = this.thisAddIn.Application;

                // Handle the query contact old way
                DataConnectorManager.Instance.ContactConnector.NotifyGetOutlookContactName += new GetOutlookContactNameEventHandler(ContactConnector_NotifyGetOutlookContactName);
                DataConnectorManager.Instance.ContactConnector.NotifyGetOutlookContactNameList += new GetOutlookContactNameListEventHandler(ContactConnector_NotifyGetOutlookContactNameList);

                // Load all contacts
                this.GetOutlookContacts();
            }
            catch (System.Exception ex)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), ex.Message, ex);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Keeps memory in step with the Contacts folder: added, changed and moved-away contacts.
        /// </summary>
        private void ConnectEvents()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            this.contactItems.ItemAdd += new Outlook.ItemsEvents_ItemAddEventHandler(ContactItems_ItemAdd);
            this.contactItems.ItemChange += new Outlook.ItemsEvents_ItemChangeEventHandler(ContactItems_ItemChange);
            this.contactFolder.BeforeItemMove += new Outlook.MAPIFolderEvents_12_BeforeItemMoveEventHandler(ContactFolder_BeforeItemMove);
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Undoes ConnectEvents; does nothing for what the load never obtained.
        /// </summary>
        private void DisconnectEvents()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            if (null != this.contactItems)
            {
                this.contactItems.ItemAdd -= new Outlook.ItemsEvents_ItemAddEventHandler(ContactItems_ItemAdd);
                this.contactItems.ItemChange -= new Outlook.ItemsEvents_ItemChangeEventHandler(ContactItems_ItemChange);
            }
            if (null != this.contactFolder)
            {
                this.contactFolder.BeforeItemMove -= new Outlook.MAPIFolderEvents_12_BeforeItemMoveEventHandler(ContactFolder_BeforeItemMove);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }
    }
}
