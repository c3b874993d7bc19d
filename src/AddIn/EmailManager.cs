/*
 * Opens a new Outlook mail window addressed to a list of contacts. The manager keeps the add-in
 * reference passed to its constructor. Compose uses that reference's Application to create the
 * mail item, routes each entry through AddRecipient, shows the window and releases its COM
 * reference. Deinitialize drops the add-in reference, after which Compose only logs a warning.
 * Initialize does nothing beyond logging.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using Outlook = Microsoft.Office.Interop.Outlook;
using Lorvolin.CA.OutlookIntegrationCommon.Interface;
using Lorvolin.CA.OutlookIntegrationCommon.Contact;
using Lorvolin.LoggerIF;
using Lorvolin.CA.OutlookIntegrationCommon;

namespace Lorvolin.CA.OutlookIntegration2010.AddIn
{
    public class EmailManager : IMessageManager
    {
        #region Variables
        /// <summary>
        /// Set by the constructor and cleared by Deinitialize; Compose checks it for null before
        /// each use.
        /// </summary>
        private ThisAddIn thisAddIn = null;
        /// <summary>
        /// Created in the constructor and exposed read-only through AttachmentManager; nothing in
        /// this class uses it itself.
        /// </summary>
        private IAttachmentManager attachmentManager = null;
        #endregion
        #region Properties
        public IAttachmentManager AttachmentManager
        {
            get
            {
                return attachmentManager;
            }
        }
        #endregion
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="thisAddIn"></param>
        public EmailManager(ThisAddIn thisAddIn)
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            // The field is null on a fresh instance, so at construction this branch stores the
            // add-in and creates the attachment manager.
            if (null == this.thisAddIn)
            {
                this.thisAddIn = thisAddIn;
                // create attachment Manager                
                this.attachmentManager = new AttachmentManager();
            }
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        #region IManager Members

        public void Initialize()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        public void Deinitialize()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            if (null != thisAddIn)
            {
                thisAddIn = null;
            }
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        #endregion

        #region IMessageManager Members

        /// <summary>
        /// send a new email
        /// </summary>
        /// <param name="emailInfoList">information table</param>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", MessageId = "emailInfoList",
            Justification="This needs to be suppressed because the release of the object needs to happen in another part of the code")]
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", MessageId = "outgoingMail",
            Justification = "This needs to be suppressed because the release of the object needs to happen in another part of the code")]
        public void Compose(List<EmailInfo> emailInfoList)
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            try
            {
                // Both the add-in and its Application must be present; otherwise no mail item is
                // created and only a warning is logged.
                if ((null != thisAddIn) && (null != thisAddIn.Application))
                {
                    Outlook.MailItem outgoingMail = (Outlook.MailItem)thisAddIn.Application.CreateItem(Outlook.OlItemType.olMailItem);
                    // A null or empty list still opens a window, just with no recipients.
                    if (null != emailInfoList)
                    {
                        foreach (EmailInfo emailInfo in emailInfoList)
                        {
                            outgoingMail = AddRecipient(outgoingMail, emailInfo, emailInfo.Email);
                        }
                    }
                    // Display(false) returns without waiting for the user, so the COM reference
                    // can be released right after.
                    outgoingMail.Display(false);
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(outgoingMail);
                    
                    outgoingMail = null;
                }
                else
                {
                    ErrorLog.Instance.Warning(System.Reflection.MethodBase.GetCurrentMethod(), "thisAddin object is null");
                }
            }
            catch (Exception e)
            {
                // Failures are logged and not rethrown, so callers get no sign that the window did
                // not open.
                ErrorLog.Instance.Error(System.Reflection.MethodBase.GetCurrentMethod(), e.Message, e);
            }

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Adds name as a recipient and tries to resolve it; if that fails the entry is swapped for
        /// emailInfo.Email. The recipient is made a To recipient, all recipients are resolved
        /// again, and the same mail item is returned.
        /// </summary>
        private static Outlook.MailItem AddRecipient(Outlook.MailItem outgoingMail, EmailInfo emailInfo, string name)
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            Outlook.Recipient recipient = outgoingMail.Recipients.Add(name);
            if (null != recipient)
            {
                bool resolved = recipient.Resolve();

                if (!resolved)
                {
                    // Recipients is one-based, so index Count is the entry just added; with two
                    // recipients already present, the new one is at 3 and Remove(3) drops only it.
                    outgoingMail.Recipients.Remove(outgoingMail.Recipients.Count);
                    recipient = outgoingMail.Recipients.Add(emailInfo.Email);
                }
                recipient.Type = (int)Outlook.OlMailRecipientType.olTo;
                outgoingMail.Recipients.ResolveAll();
            }
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
            return outgoingMail;
        }
        #endregion
    }
}
