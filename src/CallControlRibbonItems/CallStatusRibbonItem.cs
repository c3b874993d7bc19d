/*
 * Shows the state of the current call as an icon and caption on a call-control ribbon button. The
 * constructor sets a ringing icon and label as defaults. Initialize and UpdateLanguage both call
 * UpdateUI, which maps the CallStatus string of currentCallControlInfo to an image resource and a
 * localized caption. The button is enabled and shown only while currentCallControlInfo is not
 * null. When UpdateUI is called off the UI thread, it posts itself back to the UI thread, so any
 * thread can ask for a refresh.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Lorvolin.CA.OutlookIntegration2010.InspectorRibbonItems;
using Lorvolin.CA.OutlookIntegration2010.InspectorRibbonTab;
using Lorvolin.CA.OutlookIntegration2010.Properties;
using Lorvolin.CA.OutlookIntegrationCommon.Language;
using Lorvolin.CA.OutlookIntegrationDataContracts;
using Lorvolin.LoggerIF;

namespace Lorvolin.CA.OutlookIntegration2010.CallControlRibbonItems
{
    public class CallStatusRibbonItem : AbstractCallControlRibbonItem
    {
        #region ctor & Initialize
        public CallStatusRibbonItem(AbstractInspectorRibbonTab ribbonTab)
            : base(ribbonTab, CallControlButtonType.CallStatus)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            FeatureName = "Call.Control.Status";
            // These defaults stay visible until UpdateUI maps a real status. They match what the
            // OutgoingRinging case sets.
            Caption = OILanguageController.GetInstance.Call.StatusRinging;
            Image = Resources.ringing_png32;

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        public override void Initialize()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            base.Initialize();

            // UpdateUI reaches the thread accessor through WrappedInspector, so the refresh is
            // skipped until an inspector is attached. Without this check, the null would be caught
            // in UpdateUI and logged as an error.
            if (null != WrappedInspector)
            {
                UpdateUI();
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        #endregion

        #region Status Updated Event Handler

        protected override void UpdateLanguage()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            // Re-reads the captions from OILanguageController, so the label for the current status
            // follows a language change.
            UpdateUI();

            base.UpdateLanguage();

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        #endregion

        #region Update UI


        /// <summary>
        /// CheckEnabled and CheckSupported use the same test: with no call info the button is both
        /// disabled and hidden, and with any call info it is both enabled and shown, whatever its
        /// status string.
        /// </summary>
        protected override bool CheckEnabled()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            bool enabled = false;
            if (null != currentCallControlInfo)
            {
                enabled = true;
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());

            return enabled;
        }

        protected override bool CheckSupported()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            bool shown = false;

            if (null != currentCallControlInfo)
            {
                shown = true;
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return shown;
        }

        protected override void UpdateUI()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            try
            {
                // If this method is called on a separate thread
                if (WrappedInspector.Manager.ThisAddIn.Controller.UIThreadAccessor.InvokeRequired)
                {
                    // BeginInvoke queues the call and returns at once without waiting. The queued
                    // UpdateUI runs on the UI thread, where InvokeRequired is false, so it does
                    // not post itself again. Exit is logged here so the trace still pairs with
                    // Enter.
                    WrappedInspector.Manager.ThisAddIn.Controller.UIThreadAccessor.BeginInvoke((MethodInvoker)
                        delegate
                        {
                            UpdateUI();
                        }
                    );

                    DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
                    return;
                }

                Image statusImage = null;
                string text = string.Empty;

                // Null, empty or unknown status strings leave statusImage and text unset, so the
                // previous icon and label stay in place.
                if ((null != currentCallControlInfo) && (false == string.IsNullOrEmpty(currentCallControlInfo.CallStatus)))
                {
                    // The match is exact and case-sensitive. For example, "Hold" gives the on-hold
                    // icon and the StatusHold caption. "Talking" and "Conferenced" share the
                    // StatusConnected caption but use different icons. The three ringing states
                    // share the ringing icon and differ only in caption.
                    switch (currentCallControlInfo.CallStatus)
                    {
                        case "IncomingRinging":
                            statusImage = Resources.ringing_png32;
                            text = OILanguageController.GetInstance.Call.StatusIncoming;
                            break;
                        case "OutgoingRinging":
                            statusImage = Resources.ringing_png32;
                            text = OILanguageController.GetInstance.Call.StatusRinging;
                            break;
                        case "Recall":
                            statusImage = Resources.ringing_png32;
                            text = OILanguageController.GetInstance.Call.StatusRecall;
                            break;
                        case "Talking":
                            statusImage = Resources.busy_png32;
                            text = OILanguageController.GetInstance.Call.StatusConnected;
                            break;
                        case "Hold":
                            statusImage = Resources.onhold_png32;
                            text = OILanguageController.GetInstance.Call.StatusHold;
                            break;
                        case "Conferenced":
                            statusImage = Resources.conference_status_png32;
                            text = OILanguageController.GetInstance.Call.StatusConnected;
                            break;
                    }
                }

                if (null != statusImage)
                {
                    Image = statusImage;
                }

                if (false == string.IsNullOrEmpty(text))
                {
                    Caption = text;
                }
            }
            catch (System.Exception e)
            {
                // Errors are logged and not rethrown, so a failed refresh leaves the button's icon
                // and caption as they were.
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), e.Message, e);
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        #endregion
    }
}
