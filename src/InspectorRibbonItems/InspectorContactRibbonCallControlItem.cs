/*
 * Ties the contact ribbon button of an inspector to a call in progress. While
 * currentCallControlInfo is null the button reports itself enabled and supported. Once the
 * inspector raises ActivateCallControlRequest, the call is stored and both checks turn false.
 * Updates from the call manager replace the stored call when the id matches or has changed, and an
 * Idle status or a log-out clears it. ConnectEvents and DisconnectEvents add and remove the three
 * handlers that drive this.
 */
using System;

using Lorvolin.CA.OutlookIntegrationCommon.Call;
using Lorvolin.CA.OutlookIntegrationDataContracts;
using Lorvolin.LoggerIF;

namespace Lorvolin.CA.OutlookIntegration2010.InspectorRibbonItems
{
    public class InspectorContactRibbonCallControlItem : InspectorContactRibbonItem
    {
        #region Variables
        
        /// <summary>
        /// The call this item is attached to, or null when none; the enable and support checks and
        /// the Idle test all read it.
        /// </summary>
        protected CallControlInfo currentCallControlInfo;
        
        #endregion

        public InspectorContactRibbonCallControlItem(InspectorRibbonTab.AbstractInspectorRibbonTab ribbonTab)
            : base(ribbonTab)
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
           
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        protected override void ConnectEvents()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            
            base.ConnectEvents();

            // If any link in the inspector, manager, add-in or controller chain is null, the
            // exception is logged and handlers added before it stay subscribed.
            try
            {
                if (null != WrappedInspector)
                {
                    WrappedInspector.ActivateCallControlRequest += new CallControlDelegateEventHandler(Activate);
                    WrappedInspector.Manager.ThisAddIn.Controller.CallManager.CallControlCommandReceived += new CallControlDelegateEventHandler(OnCallControlCommandReceived);
                    WrappedInspector.Manager.ThisAddIn.Controller.AccountManager.LoginStatusChanged += new OutlookIntegrationCommon.Login.LoginStatusChangeEventHandler(AccountManager_LoginStatusChanged);
                }
            }
            catch (Exception e)
            {
                ErrorLog.Instance.Error(System.Reflection.MethodBase.GetCurrentMethod(), e.Message, e);
            }

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        protected override void DisconnectEvents()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            
            base.DisconnectEvents();

            try
            {
                if (null != WrappedInspector)
                {
                    // Removal uses new delegate instances; C# matches them to the added handlers
                    // by target and method, so this undoes ConnectEvents.
                    WrappedInspector.ActivateCallControlRequest -= new CallControlDelegateEventHandler(Activate);
                    WrappedInspector.Manager.ThisAddIn.Controller.CallManager.CallControlCommandReceived -= new CallControlDelegateEventHandler(OnCallControlCommandReceived);
                    WrappedInspector.Manager.ThisAddIn.Controller.AccountManager.LoginStatusChanged -= new OutlookIntegrationCommon.Login.LoginStatusChangeEventHandler(AccountManager_LoginStatusChanged);
                }
            }
            catch (Exception e)
            {
                ErrorLog.Instance.Error(System.Reflection.MethodBase.GetCurrentMethod(), e.Message, e);
            }

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        protected override void UpdateAvailability()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

            // An Idle call is dropped before the base update runs, so by then the checks below
            // return true again.
            if ((null != currentCallControlInfo) && (currentCallControlInfo.CallStatus == "Idle"))
            {
                Deactivate();
            }

            base.UpdateAvailability();

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        protected override bool CheckEnabled()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

            bool enabled = false;
            // Enabled only when no call is attached; an attached call disables the button until it
            // goes Idle or the user logs out.
            if (null == currentCallControlInfo)
            {
                enabled = true;
            }
            
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
            return enabled;
        }

        protected override bool CheckSupported()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

            bool supported = false;
            // Same rule as CheckEnabled: supported only while no call is attached.
            if (null == currentCallControlInfo)
            {
                supported = true;
            }

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
            return supported;
        }

        private void Activate(CallControlInfo callControlInfo)
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
           
            // A null request is ignored and leaves any current call in place; otherwise the new
            // call replaces the old one without a CallId check.
            if (null != callControlInfo)
            {
                currentCallControlInfo = callControlInfo;
                UpdateAvailability();
            }

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        private void Deactivate()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            
            // Clearing the field is what makes the checks true again; this method does not call
            // UpdateAvailability itself, so on log-out nothing is refreshed here.
            currentCallControlInfo = null;

            if (null != WrappedInspector)
            {
                // The Activate handler is removed before it is added again, so the item stays
                // subscribed once however often it deactivates.
                WrappedInspector.ActivateCallControlRequest -= new CallControlDelegateEventHandler(Activate);
                WrappedInspector.ActivateCallControlRequest += new CallControlDelegateEventHandler(Activate);
            }

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        private void OnCallControlCommandReceived(CallControlInfo callControlInfo)
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            
            // Commands are ignored until Activate has stored a call.
            if ((null != currentCallControlInfo) && (null != callControlInfo))
            {
                // Example: with stored CallId 7, an incoming CallId 7 is accepted; an incoming
                // CallId 9 is accepted only when IsCallIdChanged is set, and then it becomes the
                // stored call.
                if ((currentCallControlInfo.CallId == callControlInfo.CallId) || callControlInfo.IsCallIdChanged)
                {
                    // A nonzero CompareTo means the call info differs, so availability is
                    // refreshed, which also deactivates on Idle; an equal update is stored without
                    // a refresh.
                    if (0 != callControlInfo.CompareTo(currentCallControlInfo))
                    {
                        currentCallControlInfo = callControlInfo;
                        UpdateAvailability();
                    }
                    else
                    {
                        currentCallControlInfo = callControlInfo;
                    }
                }
            }
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        private void AccountManager_LoginStatusChanged(string loginStatus)
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            // Only the exact string "Log Out" clears the call; any other status leaves it.
            if (loginStatus == "Log Out")
            {
                Deactivate();
            }
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }
    }
}
