/*
 * Ribbon tab that shows call-control buttons for one inspector and stays bound to at most one call
 * at a time. Initialize registers eleven items by tag, then the base initializes them and
 * subscribes three events. The first non-null info from the inspector's activation request binds
 * the tab and removes that subscription. Call manager updates are taken only for the bound call or
 * a changed call id. An "Idle" status or a log-out unbinds the tab and re-subscribes to activation
 * requests.
 */
using System.Reflection;

using Lorvolin.CA.OutlookIntegration2010.Inspector;
using Lorvolin.CA.OutlookIntegration2010.InspectorRibbonItems;
using Lorvolin.CA.OutlookIntegration2010.CallControlRibbonItems;
using Microsoft.Office.Core;
using Lorvolin.CA.OutlookIntegrationDataContracts;
using Lorvolin.LoggerIF;

namespace Lorvolin.CA.OutlookIntegration2010.InspectorRibbonTab
{
    internal class InspectorCallControlRibbonTab : AbstractInspectorRibbonTab
    {
        #region Field
        /// <summary>
        /// Null means no call is bound. Activate accepts new info only while this is null.
        /// </summary>
        private CallControlInfo currentCallControlInfo;
        #endregion

        #region Constructor.
        public InspectorCallControlRibbonTab(WrappedInspector wrappedInspector, IRibbonUI ribbon)
            : base(wrappedInspector, ribbon)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            this.Name = "Call Control";

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }
        #endregion

        #region Public Method

        /// <summary>
        /// Initializes all ribbon items in this tab.
        /// </summary>
        public override void Initialize()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            // Clearing first lets Initialize run again without Add throwing ArgumentException on a
            // duplicate key. Each key must equal the Tag of its ribbon control.
            this.RibbonItemCollection.Clear();
            this.RibbonItemCollection.Add("Contact", new InspectorContactRibbonCallControlItem(this));
            this.RibbonItemCollection.Add("CallStatus", new CallStatusRibbonItem(this));
            this.RibbonItemCollection.Add("Answer", new AnswerCallRibbonItem(this));
            this.RibbonItemCollection.Add("RedirectCall", new RedirectCallRibbonItem(this));
            this.RibbonItemCollection.Add("HangUp", new HangUpCallRibbonItem(this));
            this.RibbonItemCollection.Add("TransferCallComboBox", new TransferCallComboBoxRibbonItem(this));
            this.RibbonItemCollection.Add("HoldCall", new HoldCallRibbonItem(this));
            this.RibbonItemCollection.Add("ParkCall", new CallParkRibbonItem(this));
            this.RibbonItemCollection.Add("RecordToVM", new RecordToVMRibbonItem(this));
            this.RibbonItemCollection.Add("TransferToVM", new TransferVMCallRibbonItem(this));
            this.RibbonItemCollection.Add("WriteMemo", new MemoRibbonItem(this));
            base.Initialize();
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// The Activate subscription made here is the one Activate removes and Deactivate restores.
        /// </summary>
        protected override void ConnectEvent()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            try
            {
                this.WrappedInspector.ActivateCallControlRequest += new OutlookIntegrationCommon.Call.CallControlDelegateEventHandler(this.Activate);
                this.WrappedInspector.Manager.ThisAddIn.Controller.CallManager.CallControlCommandReceived += new OutlookIntegrationCommon.Call.CallControlDelegateEventHandler(this.OnCallControlCommandReceived);
                this.WrappedInspector.Manager.ThisAddIn.Controller.AccountManager.LoginStatusChanged += new OutlookIntegrationCommon.Login.LoginStatusChangeEventHandler(this.LoginStatusChanged);
            }
            catch (System.Exception ex)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), ex.Message, ex);
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        protected override void DisconnectEvent()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            try
            {
                // With the default event accessors, removing a handler that is not attached has no
                // effect. So this is harmless after Activate has already removed it.
                this.WrappedInspector.ActivateCallControlRequest -= new OutlookIntegrationCommon.Call.CallControlDelegateEventHandler(this.Activate);
                this.WrappedInspector.Manager.ThisAddIn.Controller.CallManager.CallControlCommandReceived -= new OutlookIntegrationCommon.Call.CallControlDelegateEventHandler(this.OnCallControlCommandReceived);
                this.WrappedInspector.Manager.ThisAddIn.Controller.AccountManager.LoginStatusChanged -= new OutlookIntegrationCommon.Login.LoginStatusChangeEventHandler(this.LoginStatusChanged);
            }
            catch (System.Exception ex)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), ex.Message, ex);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }
        #endregion

        #region Private Method

        /// <summary>
        /// Ignored if a call is already bound or the info is null. UpdateUI runs before
        /// unsubscribing. Example: if the first info already says "Idle", Deactivate clears the
        /// field and adds a second Activate handler. The removal below then leaves one handler, so
        /// the tab keeps listening for activation.
        /// </summary>
        private void Activate(CallControlInfo callControlInfo)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            if ((null == this.currentCallControlInfo) && (null != callControlInfo))
            {
                this.currentCallControlInfo = callControlInfo;
                this.UpdateUI();
                this.WrappedInspector.ActivateCallControlRequest -= new OutlookIntegrationCommon.Call.CallControlDelegateEventHandler(this.Activate);
                this.Invalidate();
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// The handler is re-added only when a call was bound, so repeated calls while unbound do
        /// not stack duplicate subscriptions. Invalidate runs either way.
        /// </summary>
        private void Deactivate()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            if (null != this.currentCallControlInfo)
            {
                this.currentCallControlInfo = null;
                this.WrappedInspector.ActivateCallControlRequest += new OutlookIntegrationCommon.Call.CallControlDelegateEventHandler(this.Activate);
            }
            this.Invalidate();
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Updates are ignored while unbound. An update is taken when its CallId equals the bound
        /// one (string.Compare also treats two nulls as equal) or when IsCallIdChanged is set, in
        /// which case the new id replaces the old one. The info is stored in both branches.
        /// UpdateUI runs only when CompareTo reports a difference. The ribbon is invalidated for
        /// any non-null update, even one for another call.
        /// </summary>
        private void OnCallControlCommandReceived(CallControlInfo callControlInfo)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            if (null != this.currentCallControlInfo)
            {
                if (null != callControlInfo)
                {
                    if ((0 == string.Compare(callControlInfo.CallId, this.currentCallControlInfo.CallId)) ||
                        callControlInfo.IsCallIdChanged)
                    {
                        if (0 != callControlInfo.CompareTo(this.currentCallControlInfo))
                        {
                            this.currentCallControlInfo = callControlInfo;
                            this.UpdateUI();
                        }
                        else
                        {
                            this.currentCallControlInfo = callControlInfo;
                        }
                    }
                    this.Invalidate();
                }
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Only an "Idle" status changes state, by unbinding. Every other status leaves the binding
        /// as it is.
        /// </summary>
        private void UpdateUI()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            if (null != this.currentCallControlInfo)
            {
                string callStatus = this.currentCallControlInfo.CallStatus;
                if (!string.IsNullOrEmpty(callStatus))
                {
                    switch (callStatus)
                    {
                        case "Idle":
                            this.Deactivate();
                            break;
                    }
                }
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        #endregion

        #region EventHandler
        /// <summary>
        /// Only the exact string "Log Out" unbinds the tab. Any other login status is ignored.
        /// </summary>
        private void LoginStatusChanged(string loginStatus)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            if (loginStatus == "Log Out")
            {
                this.Deactivate();
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }
        #endregion
    }
}
