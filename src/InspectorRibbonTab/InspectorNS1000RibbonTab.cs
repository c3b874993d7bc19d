/*
 * Builds the inspector ribbon tab named "Unified Messaging" for a message opened in an inspector.
 * The constructor checks the message's X-Mailer header for "NS1000", a result IsNS1000Visible
 * later reports. It asks the add-in's attachment manager for the message type and puts the voice
 * and fax attachment files that type calls for into FilePathCollection. It then fills the tab with
 * a fixed set of ribbon items, each constructed with this tab, and invalidates it.
 */
namespace Lorvolin.CA.OutlookIntegration2010.InspectorRibbonTab
{
    using System;
    using System.IO;
    using System.Collections.Generic;
    using System.Reflection;
    using Microsoft.Office.Core;
    using Microsoft.Office.Interop.Outlook;
    using Lorvolin.CA.OutlookIntegration2010.Helper;
    using Lorvolin.CA.OutlookIntegration2010.Inspector;
    using Lorvolin.CA.OutlookIntegration2010.InspectorRibbonItems;
    using Lorvolin.CA.OutlookIntegration2010.InspectorRibbonItems.NS1000RibbonItems;
    using Lorvolin.CA.OutlookIntegrationCommon.Features.NS1000;
    using Lorvolin.LoggerIF;
    public class InspectorNS1000RibbonTab : AbstractInspectorRibbonTab
    {
        /// <summary>
        /// Set only in the constructor, and only from the X-Mailer header of a mail item.
        /// </summary>
        private bool isNS1000 = false;

        /// <summary>
        /// Holds entries only for the file types the message type calls for. Stays null when the
        /// inspector is null or an exception is thrown before it is created.
        /// </summary>
        private Dictionary<FileType, List<FileInfo>> filePathCollection;

        /// <summary>
        /// Gets the File path collection.
        /// </summary>
        /// <value>The File path collection.</value>
        public Dictionary<FileType, List<FileInfo>> FilePathCollection
        {
            get
            {
                return this.filePathCollection;
            }
        }

        private MessageType messageType;

        /// <summary>
        /// Gets the Message type.
        /// </summary>
        /// <value>The Message type.</value>
        public MessageType MessageType
        {
            get { return messageType; }
            set { messageType = value; }
        }


        public InspectorNS1000RibbonTab(WrappedInspector wrappedInspector,
            IRibbonUI ribbon)
            : base(wrappedInspector, ribbon)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            try
            {
                // A null inspector skips all setup, leaving Name, MessageType and the file
                // collection at their defaults.
                if (null != wrappedInspector)
                {
                    this.Name = "Unified Messaging";
                    // When CurrentItem is not a MailItem, the as cast gives null and the header
                    // check is skipped, so isNS1000 stays false.
                    MailItem mailItem = wrappedInspector.Inspector.CurrentItem as MailItem;
                    if (null != mailItem)
                    {
                        string versionString = ExtendedMapiHelper.Instance.ReadMessageHeader(mailItem, "X-Mailer");
                        if (!string.IsNullOrEmpty(versionString) && versionString.Contains("NS1000"))
                        {
                            isNS1000 = true;
                        }
                    }
                    mailItem = null;
                    // The message type is derived from the current item whether or not it is a
                    // mail item or came from NS1000.
                    this.MessageType = wrappedInspector.Manager.ThisAddIn.EmailManager.AttachmentManager.GetMessageType(wrappedInspector.Inspector.CurrentItem);
                    this.filePathCollection = new Dictionary<FileType, List<FileInfo>>();
                    // VoiceWithFax matches both this check and the fax check below, so such a
                    // message gets both a Voice and a Fax entry.
                    if (this.MessageType == MessageType.Voice || this.MessageType == MessageType.VoiceWithFax)
                    {
                        // For example, a Voice message gets only a Voice entry, a Fax message gets
                        // only a Fax entry, and any other type leaves the collection empty.
                        this.filePathCollection[FileType.Voice] = wrappedInspector.Manager.ThisAddIn.EmailManager.AttachmentManager.GetAttachedSoundPath(wrappedInspector.Inspector.CurrentItem);

                    }

                    if (this.MessageType == MessageType.Fax || this.MessageType == MessageType.VoiceWithFax)
                    {
                        this.filePathCollection[FileType.Fax] = wrappedInspector.Manager.ThisAddIn.EmailManager.AttachmentManager.GetAttachedFaxPath(wrappedInspector.Inspector.CurrentItem);
                    }

                    // Emptied before adding so the tab holds exactly the seven items added below,
                    // in this order.
                    this.RibbonItemCollection.Clear();

                    this.RibbonItemCollection.Add("Contact", new InspectorContactRibbonNS1000Item(this));
                    this.RibbonItemCollection.Add("ViewFax", new ViewFaxRibbonItem(this));
                    this.RibbonItemCollection.Add("PlayBackWithPhoneWithMenu", new PlayBackWithPhoneWithMenuRibbonItem(this));
                    this.RibbonItemCollection.Add("PlayBackWithPCWithMenu", new PlayBackWithPCWithMenuRibbonItem(this));
                    this.RibbonItemCollection.Add("PlayBackWithPhoneWithoutMenu", new PlayBackWithPhoneWithoutMenuRibbonItem(this));
                    this.RibbonItemCollection.Add("PlayBackWithPCWithoutMenu", new PlayBackWithPCWithoutMenuRibbonItem(this));

                    this.RibbonItemCollection.Add("Settings", new SettingsRibbonItem(this));

                    // Invalidate is called only once every item is in the collection.
                    this.Invalidate();
                }
            }
            catch (Exception ex)
            {
                // A failure part-way is logged and leaves the tab with whatever was set before it.
                // For example, a failure while reading attachments leaves no ribbon items added.
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), ex.Message);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());

        }

        public bool IsNS1000Visible()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            // Reports the header check made in the constructor, so later changes to the item are
            // not reflected.
            return isNS1000;
        }
    }
}
