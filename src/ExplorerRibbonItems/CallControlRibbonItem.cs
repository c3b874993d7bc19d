using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Text;
using Lorvolin.CA.OutlookIntegration2010.ExplorerRibbonsTab;
using Lorvolin.CA.OutlookIntegration2010.Properties;
using Lorvolin.CA.OutlookIntegrationCommon.Call;
using Lorvolin.CA.OutlookIntegrationCommon.Interface;
using Lorvolin.CA.OutlookIntegrationCommon.Language;
using Lorvolin.CA.OutlookIntegrationCommon.RibbonXControls;
using Lorvolin.CA.OutlookIntegrationDataContracts;
using Lorvolin.LoggerIF;

namespace Lorvolin.CA.OutlookIntegration2010.ExplorerRibbonItems
{
    /// <summary>
    /// Call status menu of the Explorer's Ribbon: one entry per live call, with the image of the
    /// call's status; clicking an entry shows the call's contact.
    /// </summary>
    public class CallControlRibbonItem : AbstractExplorerRibbonItem
    {
        #region Fields

        /// <summary>
        /// The call whose status the item's own label and image show (the latest live call), or
        /// null while there is no call.
        /// </summary>
        private CallControlInfo currentCallControlInfo;

        #endregion

        #region ctor

        /// <summary>
        /// Constructor
        /// </summary>
        public CallControlRibbonItem(AbstractExplorerRibbonTab ribbonTab) : base(ribbonTab)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            FeatureName = "Call.CallStatus";
            Caption = OILanguageController.GetInstance.Call.CallControl;
            Image = Resources.ringing_png32;

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        #endregion

        #region Ribbon callbacks

        /// <summary>
        /// Event to retrieve the menu of the live calls
        /// </summary>
        public override string GetContent()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            StringBuilder menu = new StringBuilder();
            menu.Append(RibbonXControls.GetRibbonXmlMenuInitialize);
            try
            {
                // Hashtable order is arbitrary; the calls are listed by id so the menu is stable.
                List<CallControlInfo> calls = WrappedExplorer.Manager.ThisAddIn.Controller.CallManager.CallList.Values
                    .OfType<CallControlInfo>()
                    .OrderBy(info => info.CallId, StringComparer.Ordinal)
                    .ToList();

                int index = 0;
                foreach (CallControlInfo callControlInfo in calls)
                {
                    // A call whose status has no image (Idle) has ended and is not listed.
                    string imageCallback = GetMenuItemImageCallback(callControlInfo.CallStatus);
                    if (null == imageCallback)
                    {
                        continue;
                    }

                    menu.AppendFormat(
                        "<button id=\"CallStatusMenuItem{0}\" label=\"{1}\" tag=\"{2}\" getImage=\"{3}\" onAction=\"CallControlButtonMenuItemClicked\" />",
                        index++,
                        SecurityElement.Escape(GetMenuItemLabel(callControlInfo)),
                        SecurityElement.Escape(callControlInfo.CallId),
                        imageCallback);
                }
            }
            catch (Exception e)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), e.Message, e);
            }
            menu.Append(RibbonXControls.GetRibbonXmlMenuEnd);

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return menu.ToString();
        }

        #endregion

        #region Protected - Event Handling

        /// <summary>
        /// Connect events
        /// </summary>
        protected override void ConnectEvents()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            try
            {
                base.ConnectEvents();
                WrappedExplorer.Manager.ThisAddIn.Controller.CallManager.CallControlCommandReceived += new CallControlDelegateEventHandler(CallManagerCallControlCommandReceived);
            }
            catch (Exception e)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), e.Message, e);
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Disconnect events
        /// </summary>
        protected override void DisconnectEvents()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            try
            {
                base.DisconnectEvents();
                WrappedExplorer.Manager.ThisAddIn.Controller.CallManager.CallControlCommandReceived -= new CallControlDelegateEventHandler(CallManagerCallControlCommandReceived);
            }
            catch (Exception e)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), e.Message, e);
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Update display language
        /// </summary>
        protected override void UpdateLanguage()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            // The caption is picked per call status, so the status mapping runs again.
            UpdateCallStatus();
            base.UpdateLanguage();

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// The menu can be opened only while there is a live call
        /// </summary>
        protected override bool CheckEnabled()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return null != currentCallControlInfo;
        }

        /// <summary>
        /// A call's state was received from the CA server
        /// </summary>
        /// <param name="callControlInfo">The call's state</param>
        private void CallManagerCallControlCommandReceived(CallControlInfo callControlInfo)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            try
            {
                if (null != callControlInfo)
                {
                    if (null != GetMenuItemImageCallback(callControlInfo.CallStatus))
                    {
                        currentCallControlInfo = callControlInfo;
                    }
                    else if ((null == currentCallControlInfo) || (currentCallControlInfo.CallId == callControlInfo.CallId))
                    {
                        // The shown call ended: another live call, if any, takes its place.
                        currentCallControlInfo = WrappedExplorer.Manager.ThisAddIn.Controller.CallManager.CallList.Values
                            .OfType<CallControlInfo>()
                            .Where(info => info.CallId != callControlInfo.CallId && null != GetMenuItemImageCallback(info.CallStatus))
                            .OrderBy(info => info.CallId, StringComparer.Ordinal)
                            .FirstOrDefault();
                    }
                }

                // The label is set here and not only in UpdateUI, which runs only while the item
                // is visible and enabled.
                UpdateCallStatus();
                UpdateAvailability();
            }
            catch (Exception e)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), e.Message, e);
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        #endregion

        #region Private

        /// <summary>
        /// Label and image of the item follow the status of the current call
        /// </summary>
        private void UpdateCallStatus()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            Image image = Resources.ringing_png32;
            string text = OILanguageController.GetInstance.Call.CallControl;

            if (null != currentCallControlInfo)
            {
                switch (currentCallControlInfo.CallStatus)
                {
                    case "IncomingRinging":
                        text = OILanguageController.GetInstance.Call.StatusIncoming;
                        break;
                    case "OutgoingRinging":
                        text = OILanguageController.GetInstance.Call.StatusRinging;
                        break;
                    case "Recall":
                        text = OILanguageController.GetInstance.Call.StatusRecall;
                        break;
                    case "Talking":
                        image = Resources.busy_png32;
                        text = OILanguageController.GetInstance.Call.StatusConnected;
                        break;
                    case "Hold":
                        image = Resources.onhold_png32;
                        text = OILanguageController.GetInstance.Call.StatusHold;
                        break;
                    case "Conferenced":
                        image = Resources.conference_status_png32;
                        text = OILanguageController.GetInstance.Call.StatusConnected;
                        break;
                }
            }

            Image = image;
            Caption = text;

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Image callback of a menu entry by the call's status, or null for a call that is not live
        /// </summary>
        /// <param name="callStatus">Status reported by the CA server</param>
        private static string GetMenuItemImageCallback(string callStatus)
        {
            switch (callStatus)
            {
                case "IncomingRinging":
                case "OutgoingRinging":
                case "Recall":
                    return "CallControlButtonGetRingingMenuItemImage";
                case "Hold":
                    return "CallControlButtonGetHoldMenuItemImage";
                case "Talking":
                    return "CallControlButtonGetConnectedMenuItemImage";
                case "Conferenced":
                    return "CallControlButtonGetConferenceMenuItemImage";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Label of a menu entry: the number, and the contact's name where one is known
        /// </summary>
        /// <param name="callControlInfo">The call</param>
        private string GetMenuItemLabel(CallControlInfo callControlInfo)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            string number = callControlInfo.CallerNumber ?? string.Empty;
            string name = string.Empty;
            try
            {
                // The contact window of the call knows its contact; otherwise the number is looked
                // up in the contacts in memory.
                name = WrappedExplorer.Manager.ThisAddIn.CallUiManager.GetCallUiName(callControlInfo);
                if (string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(number))
                {
                    IContactContextMenu contactInfo = WrappedExplorer.Manager.ThisAddIn.OutlookContactManager.GetAllOutlookContactInfoByNumber(number).FirstOrDefault();
                    if (null != contactInfo)
                    {
                        name = contactInfo.Name;
                    }
                }
            }
            catch (Exception e)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), e.Message, e);
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return string.IsNullOrEmpty(name) ? number : string.Format("{0} ({1})", number, name);
        }

        #endregion
    }
}
