/*
 * Base for call-control ribbon items: it tracks the call the inspector hands over and shows or
 * enables its button from that call's per-button state. The inspector's ActivateCallControlRequest
 * sets the current call and refreshes availability. Later commands from the call manager replace
 * that call only when the call id matches or the id has changed. An Idle status or a logout clears
 * the call. CheckSupported and CheckEnabled read the Visible and Enabled flags for this item's
 * button type from the current call, so with no call the button is hidden. All event wiring
 * depends on a non-null WrappedInspector.
 */
using System;
using System.Reflection;

using Lorvolin.LoggerIF;
using Lorvolin.CA.OutlookIntegrationCommon.Call;
using Lorvolin.CA.OutlookIntegrationCommon.Login;
using Lorvolin.CA.OutlookIntegrationDataContracts;

using Lorvolin.CA.OutlookIntegration2010.InspectorRibbonItems;
using Lorvolin.CA.OutlookIntegration2010.InspectorRibbonTab;
using Lorvolin.CA.OutlookIntegration2010.Inspector;

namespace Lorvolin.CA.OutlookIntegration2010.InspectorRibbonItems
{
    /// <summary>
    /// Outlook インスペクターのリボンボタンタブの通話操作ボタン抽象クラスです。
    /// </summary>
    public abstract class AbstractCallControlRibbonItem : AbstractInspectorRibbonItem
    {
        /// <summary>
        /// カレント通話制御情報を保持
        /// </summary>
        protected CallControlInfo currentCallControlInfo;

        /// <summary>
        /// 通話制御ボタンを保持
        /// </summary>
        protected CallControlButtonType callControlButtonType;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="ribbonTab">AbstractInspectorRibbonTab</param>
        /// <param name="callControlButtonType">CallControlButtonType</param>
        public AbstractCallControlRibbonItem(AbstractInspectorRibbonTab ribbonTab, CallControlButtonType callControlButtonType) 
            : base(ribbonTab)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            // The button type stored here is the key that CheckEnabled and CheckSupported look up
            // in the call's CallControlButton map.
            this.callControlButtonType = callControlButtonType;
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        #region イベント登録/解除
        /// <summary>
        /// イベントを登録する処理
        /// </summary>
        protected override void ConnectEvents()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            try
            {
                // Without an inspector no event is subscribed, not even the base feature and
                // language events, because base.ConnectEvents is called inside this block.
                if (this.WrappedInspector != null)
                {
                    // Activate receives the call the inspector assigns to this item.
                    // OnCallControlCommandReceived only updates a call the item already holds.
                    this.WrappedInspector.ActivateCallControlRequest += new CallControlDelegateEventHandler(Activate);
                    this.WrappedInspector.Manager.ThisAddIn.Controller.CallManager.CallControlCommandReceived
                        += new CallControlDelegateEventHandler(OnCallControlCommandReceived);
                    this.WrappedInspector.Manager.ThisAddIn.Controller.AccountManager.LoginStatusChanged
                        += new LoginStatusChangeEventHandler(AccountManager_LoginStatusChanged);
                    base.ConnectEvents();
                }
            }
            catch (Exception fail)
            {
                // If a subscription fails partway, the ones made earlier stay in place; the error
                // is only logged.
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), fail.Message, fail);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// イベントの登録解除
        /// </summary>
        protected override void DisconnectEvents()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            try
            {
                // Mirrors ConnectEvents: with no inspector, nothing is removed, including the base
                // events.
                if (this.WrappedInspector != null)
                {
                    this.WrappedInspector.ActivateCallControlRequest -= new CallControlDelegateEventHandler(Activate);
                    this.WrappedInspector.Manager.ThisAddIn.Controller.CallManager.CallControlCommandReceived
                        -= new CallControlDelegateEventHandler(OnCallControlCommandReceived);
                    this.WrappedInspector.Manager.ThisAddIn.Controller.AccountManager.LoginStatusChanged
                        -= new LoginStatusChangeEventHandler(AccountManager_LoginStatusChanged);
                    base.DisconnectEvents();
                }
            }
            catch (Exception fail)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), fail.Message, fail);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }
        #endregion

        #region 利用可否判定
        /// <summary>
        /// ボタンの有効可否を判定する処理
        /// </summary>
        /// <returns>true:有効 / false:無効</returns>
        protected override bool CheckEnabled()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            bool isEnabled = false;
            // A missing call, a missing button map, or no entry for this button type each yield
            // false, so the button is disabled.
            if (this.currentCallControlInfo != null && this.currentCallControlInfo.CallControlButton != null
                && this.currentCallControlInfo.CallControlButton.ContainsKey(this.callControlButtonType))
            {
                isEnabled = this.currentCallControlInfo.CallControlButton[this.callControlButtonType].Enabled;
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return isEnabled;
        }

        /// <summary>
        /// ボタンの利用可否判定
        /// </summary>
        /// <returns>true:対応 / false:非対応</returns>
        protected override bool CheckSupported()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            bool isEnabled = false;
            // Uses the entry's Visible flag as the support answer. With no current call this
            // returns false, and the base pass hides the button.
            if (this.currentCallControlInfo != null && this.currentCallControlInfo.CallControlButton != null
                && this.currentCallControlInfo.CallControlButton.ContainsKey(this.callControlButtonType))
            {
                isEnabled = this.currentCallControlInfo.CallControlButton[this.callControlButtonType].Visible;
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return isEnabled;
        }

        /// <summary>
        /// ボタンの表示可否、有効可否を更新する処理
        /// </summary>
        protected override void UpdateAvailability()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            // An Idle call is dropped before the base pass runs, so that pass sees no call and
            // hides the button. The match is exact and case-sensitive. Deactivate also frees the
            // item for the next Activate.
            if (this.currentCallControlInfo != null && this.currentCallControlInfo.CallStatus == "Idle")
            {
                this.Deactivate();
            }
            base.UpdateAvailability();
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }
        #endregion

        #region Private Function
        private void Activate(CallControlInfo callControlInfo)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            // A null call is ignored, and any call already held is kept.
            if (callControlInfo != null)
            {
                this.currentCallControlInfo = callControlInfo;
                this.UpdateAvailability();
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        private void Deactivate()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            // Only the held call is cleared here; the button's look changes on the next
            // UpdateAvailability pass.
            this.currentCallControlInfo = null;
            if (this.WrappedInspector != null)
            {
                // Re-subscribing lets the inspector hand over the next call. The handler is removed
                // first, so the item stays subscribed once however often it deactivates.
                this.WrappedInspector.ActivateCallControlRequest -= new CallControlDelegateEventHandler(Activate);
                this.WrappedInspector.ActivateCallControlRequest += new CallControlDelegateEventHandler(Activate);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        private void OnCallControlCommandReceived(CallControlInfo callControlInfo)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            // Commands are ignored until Activate has given this item a call.
            if (this.currentCallControlInfo != null && callControlInfo != null)
            {
                // A command is taken when its call id equals the held one or when it flags a
                // changed call id, so the item keeps following a call whose id changes. Two null
                // ids count as equal.
                if (string.Compare(this.currentCallControlInfo.CallId, callControlInfo.CallId) == 0 || callControlInfo.IsCallIdChanged)
                {
                    // A nonzero CompareTo means the state differs, so the ribbon is refreshed. An
                    // equal state still replaces the reference, so the newest object is held
                    // without a redundant redraw.
                    if (!(0 == callControlInfo.CompareTo(this.currentCallControlInfo)))
                    {
                        this.currentCallControlInfo = callControlInfo;
                        UpdateAvailability();
                    }
                    else
                    {
                        this.currentCallControlInfo = callControlInfo;
                    }
                }
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        private void AccountManager_LoginStatusChanged(string loginStatus)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            // Only the exact status string "Log Out" clears the call; any other status leaves it.
            if (loginStatus == "Log Out")
            {
                Deactivate();
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }
        #endregion
    }
}
