/*
 * Single ribbon button that switches between recording to voice mail and stopping it, based on the
 * StopRecordToVM and RecordToVM entries of the current call's button map from the base class.
 * CheckSupported shows the button when either entry is visible, and CheckEnabled enables it when a
 * visible entry is enabled. UpdateUI picks the icon and caption, preferring the stop state, and
 * runs on the UI thread, posting itself there when called from elsewhere. Initialize,
 * UpdateLanguage and DisableUI all route through UpdateUI.
 */
namespace Lorvolin.CA.OutlookIntegration2010.CallControlRibbonItems
{
    using System;
    using System.Windows.Forms;
    using Lorvolin.CA.OutlookIntegration2010;
    using Lorvolin.CA.OutlookIntegration2010.Inspector;
    using Lorvolin.CA.OutlookIntegration2010.InspectorRibbonItems;
    using Lorvolin.CA.OutlookIntegration2010.InspectorRibbonTab;
    using Lorvolin.CA.OutlookIntegrationDataContracts;
    using Lorvolin.LoggerIF;
    using Lorvolin.CA.OutlookIntegrationCommon.Language;
    internal class RecordToVMRibbonItem : AbstractCallControlRibbonItem
    {
        #region constructor
        public RecordToVMRibbonItem(AbstractInspectorRibbonTab ribbonTab)
            : base(ribbonTab, CallControlButtonType.RecordToVM)
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

            // The constructor starts in the record state; UpdateUI may later switch the image and
            // caption to the stop state.
            this.FeatureName = "Call.Control.RecordToVM";
            this.Caption = OILanguageController.GetInstance.Call.RecordToVM;
            this.Image = Properties.Resources.recordToVM_png32;
            
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }
        #endregion constructor
        #region override

        public override void Initialize()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            base.Initialize();
            // The language refresh is skipped until a wrapped inspector exists, since UpdateUI
            // needs it to reach the UI thread accessor.
            if (null != this.WrappedInspector)
                this.UpdateLanguage();
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// This method executed when btn record to VM clicked
        /// </summary>
        public override void OnAction()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            try
            {
                // With no call info or an empty CallId the click does nothing; otherwise the same
                // RecordToVM request is sent whether the button shows the record or the stop
                // state.
                if ((null != this.currentCallControlInfo) && (!String.IsNullOrEmpty(this.currentCallControlInfo.CallId)))
                {
                    this.WrappedInspector.Manager.ThisAddIn.Controller.CallManager.RecordToVM(this.currentCallControlInfo.CallId);
                }
            }
            catch (NullReferenceException nre)
            {
                // A NullReferenceException, such as one from a null link in the
                // inspector-to-call-manager chain, is logged as a warning; other exceptions are
                // logged as errors, and none propagate.
                ErrorLog.Instance.Warning(System.Reflection.MethodBase.GetCurrentMethod(), nre.Message, nre);
            }
            catch (Exception ex)
            {
                ErrorLog.Instance.Error(System.Reflection.MethodBase.GetCurrentMethod(), ex.Message, ex);
            }
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// update label based on region data
        /// </summary>
        protected override void UpdateLanguage()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

            // The caption is not set directly here; UpdateUI rereads the caption for whichever
            // state is current, and then the base refresh runs.
            this.UpdateUI();
            base.UpdateLanguage();

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }
        
        protected override bool CheckEnabled()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            bool isEnbaled = false;
            // An entry counts only if it is present and Visible, and the result is true when
            // either counted entry is Enabled. Example: stop visible but disabled and record
            // visible and enabled gives true; both hidden gives false. No call info or a null
            // button map also gives false.
            if (null != this.currentCallControlInfo && null != this.currentCallControlInfo.CallControlButton)
            {
                bool temp_stopRecordToVM = false;
                if (this.currentCallControlInfo.CallControlButton.ContainsKey(CallControlButtonType.StopRecordToVM)
                    && currentCallControlInfo.CallControlButton[CallControlButtonType.StopRecordToVM].Visible)
                {
                    temp_stopRecordToVM = currentCallControlInfo.CallControlButton[CallControlButtonType.StopRecordToVM].Enabled;
                }
                bool temp_RecordToVM = false;
                if (this.currentCallControlInfo.CallControlButton.ContainsKey(CallControlButtonType.RecordToVM)
                    && currentCallControlInfo.CallControlButton[CallControlButtonType.RecordToVM].Visible)
                {
                    temp_RecordToVM = currentCallControlInfo.CallControlButton[CallControlButtonType.RecordToVM].Enabled;
                }

                isEnbaled = (temp_stopRecordToVM || temp_RecordToVM);
            }
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
            return isEnbaled;
        }

        protected override bool CheckSupported()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            bool isSupported = false;
            // Supported means at least one of the two entries exists and is Visible, whatever its
            // Enabled value; with no call info or button map the result is false.
            if (null != this.currentCallControlInfo && null != this.currentCallControlInfo.CallControlButton)
            {
                bool temp_stopRecordToVM = false;
                if (this.currentCallControlInfo.CallControlButton.ContainsKey(CallControlButtonType.StopRecordToVM))
                {
                    temp_stopRecordToVM = currentCallControlInfo.CallControlButton[CallControlButtonType.StopRecordToVM].Visible;
                }
                bool temp_RecordToVM = false;
                if (this.currentCallControlInfo.CallControlButton.ContainsKey(CallControlButtonType.RecordToVM))
                {
                    temp_RecordToVM = currentCallControlInfo.CallControlButton[CallControlButtonType.RecordToVM].Visible;
                }

                isSupported = (temp_stopRecordToVM || temp_RecordToVM);
            }
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
            return isSupported;
        }

        protected override void UpdateUI()
        {
            MethodInvoker mi = null;
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            if (null != this.WrappedInspector)
            {
                // Off the UI thread, the method queues itself on the UI thread accessor with
                // BeginInvoke and returns at once, so the update happens later and the queued call
                // finds InvokeRequired false.
                if (this.WrappedInspector.Manager.ThisAddIn.Controller.UIThreadAccessor.InvokeRequired)
                {
                    this.WrappedInspector.Manager.ThisAddIn.Controller.UIThreadAccessor.BeginInvoke(mi = delegate
                    {
                        UpdateUI();
                    }
                    );
                    return;
                }

                if (null != this.currentCallControlInfo && null != this.currentCallControlInfo.CallControlButton)
                {
                    // The stop state wins when both entries are visible; if neither is visible,
                    // the image and caption keep their previous values.
                    if (this.currentCallControlInfo.CallControlButton.ContainsKey(CallControlButtonType.StopRecordToVM)
                        && currentCallControlInfo.CallControlButton[CallControlButtonType.StopRecordToVM].Visible)
                    {
                        this.Image = Properties.Resources.stopRecordToVM_png32;
                        this.Caption = OILanguageController.GetInstance.Call.StopRecording;
                    }
                    else if (this.currentCallControlInfo.CallControlButton.ContainsKey(CallControlButtonType.RecordToVM)
                        && currentCallControlInfo.CallControlButton[CallControlButtonType.RecordToVM].Visible)
                    {
                        this.Image = Properties.Resources.recordToVM_png32;
                        this.Caption = OILanguageController.GetInstance.Call.RecordToVM;
                    }
                }
            }
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        protected override void DisableUI()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            // Disabling only reruns UpdateUI, so the icon and caption still follow the current
            // button map.
            UpdateUI();
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }
        #endregion override
    }
}
