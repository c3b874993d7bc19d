using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Lorvolin.CA.OutlookIntegrationCommon.AddIn;
using Lorvolin.CA.OutlookIntegrationCommon.Connection;
using Lorvolin.CA.OutlookIntegrationDataContracts;
using Lorvolin.LoggerIF;

namespace Lorvolin.CA.OutlookIntegrationCommon.Call
{
    /// <summary>
    /// Sends the call commands to the CA server and keeps the live calls (CallList, by call id)
    /// as the server's call-state updates report them. Every update is raised as
    /// CallControlCommandReceived on the UI thread; a new incoming call opens its call UI and a
    /// call that turns Idle closes it.
    /// </summary>
    public class CallManager
    {
        #region Fields

        private const string Idle = "Idle";

        private readonly AddInController controller;

        private readonly Lorvolin.CA.OutlookIntegration2010.ThisAddIn thisAddIn;

        /// <summary>
        /// Live call ids, oldest first: the last one is the current call.
        /// </summary>
        private readonly List<string> callOrder = new List<string>();

        /// <summary>
        /// Live calls that were ever Talking, Hold or Conferenced.
        /// </summary>
        private readonly List<string> answeredCalls = new List<string>();

        /// <summary>
        /// Live calls handed to the call UI (incoming calls).
        /// </summary>
        private readonly List<string> callUiCalls = new List<string>();

        #endregion

        #region Constructor

        public CallManager(AddInController controller, Lorvolin.CA.OutlookIntegration2010.ThisAddIn thisAddIn)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            this.controller = controller;
            this.thisAddIn = thisAddIn;
            CallList = new Hashtable();
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        #endregion

        #region Events and Properties

        /// <summary>
        /// A call's state as the server reported it, raised on the UI thread after CallList
        /// follows it.
        /// </summary>
        public event CallControlDelegateEventHandler CallControlCommandReceived;

        /// <summary>
        /// Live calls: call id → CallControlInfo. Read and changed on the UI thread only.
        /// </summary>
        public Hashtable CallList { get; private set; }

        #endregion

        #region Public Methods

        public void Initialize()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            DataConnectorManager.Instance.CallConnector.NotifyCallStateChanged += new CallControlDelegateEventHandler(CallConnector_NotifyCallStateChanged);
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        public void Deinitialize()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            DataConnectorManager.Instance.CallConnector.NotifyCallStateChanged -= new CallControlDelegateEventHandler(CallConnector_NotifyCallStateChanged);
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        public void MakeCall(string number)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            DataConnectorManager.Instance.CallConnector.CallCommand("MakeCall", string.Empty, number);
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Answers the call; an empty id answers the newest ringing incoming call.
        /// </summary>
        public void AnswerCall(string callId)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            SendCommand("AnswerCall", ResolveCallId(callId, true), string.Empty);
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Hangs up the call; an empty id hangs up the current call.
        /// </summary>
        public void HangUpCall(string callId)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            SendCommand("HangUpCall", ResolveCallId(callId, false), string.Empty);
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Holds a talking call, or takes back a held one.
        /// </summary>
        public void HoldCall(string callId)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            SendCommand("HoldCall", ResolveCallId(callId, false), string.Empty);
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        public void ParkCall(string callId)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            SendCommand("ParkCall", ResolveCallId(callId, false), string.Empty);
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Takes back the parked call (the server knows which).
        /// </summary>
        public void ParkRetrieve()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            DataConnectorManager.Instance.CallConnector.CallCommand("ParkRetrieve", string.Empty, string.Empty);
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        public void RedirectCall(string callId)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            SendCommand("RedirectCall", ResolveCallId(callId, false), string.Empty);
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        public void TransferCall(string callId, string destination)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            SendCommand("TransferCall", ResolveCallId(callId, false), destination);
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        public void TransferToVM(string callId)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            SendCommand("TransferToVM", ResolveCallId(callId, false), string.Empty);
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Starts recording the call to voice mail, or stops it while the call shows the
        /// StopRecordToVM button.
        /// </summary>
        public void RecordToVM(string callId)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            string id = ResolveCallId(callId, false);
            string command = "RecordToVM";
            CallControlInfo callControlInfo = null != id ? CallList[id] as CallControlInfo : null;
            if (null != callControlInfo && null != callControlInfo.CallControlButton
                && callControlInfo.CallControlButton.ContainsKey(CallControlButtonType.StopRecordToVM)
                && callControlInfo.CallControlButton[CallControlButtonType.StopRecordToVM].Visible)
            {
                command = "StopRecordToVM";
            }
            SendCommand(command, id, string.Empty);
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        public void WriteMemo(string callId)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            SendCommand("WriteMemo", ResolveCallId(callId, false), string.Empty);
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// The CA server shows its call history.
        /// </summary>
        public void ShowCallHistoryWindow()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            DataConnectorManager.Instance.CallConnector.ShowCallHistory();
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Shows the contact of a live call (the call status menu's items carry the call id).
        /// </summary>
        public void ShowContactItem(string callId)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            CallControlInfo callControlInfo = string.IsNullOrEmpty(callId) ? null : CallList[callId] as CallControlInfo;
            if (null != callControlInfo && null != thisAddIn && null != thisAddIn.CallUiManager)
            {
                if (!callUiCalls.Contains(callId))
                {
                    // A call without a call UI (a dialed one) gets one with the contact of its number.
                    callUiCalls.Add(callId);
                    thisAddIn.CallUiManager.InitializeCallUi(callControlInfo);
                }
                else
                {
                    thisAddIn.CallUiManager.ShowCallUi(callControlInfo, false);
                }
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The given id, or for an empty one the current call: the newest live call, or with
        /// ringing set the newest call that rings (incoming or recall). Null when there is none.
        /// </summary>
        private string ResolveCallId(string callId, bool ringing)
        {
            if (!string.IsNullOrEmpty(callId))
            {
                return callId;
            }
            for (int index = callOrder.Count - 1; index >= 0; index--)
            {
                CallControlInfo callControlInfo = CallList[callOrder[index]] as CallControlInfo;
                if (!ringing || (null != callControlInfo
                    && (callControlInfo.CallStatus == "IncomingRinging" || callControlInfo.CallStatus == "Recall")))
                {
                    return callOrder[index];
                }
            }
            return null;
        }

        private void SendCommand(string command, string callId, string number)
        {
            if (string.IsNullOrEmpty(callId))
            {
                DebugLog.Instance.Info(MethodBase.GetCurrentMethod(), command + ": no call");
                return;
            }
            DataConnectorManager.Instance.CallConnector.CallCommand(command, callId, number ?? string.Empty);
        }

        /// <summary>
        /// WCF thread: the update is handled on the UI thread.
        /// </summary>
        private void CallConnector_NotifyCallStateChanged(CallControlInfo callControlInfo)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            if (null != callControlInfo && !string.IsNullOrEmpty(callControlInfo.CallId))
            {
                controller.InvokeOnUIThread(() => UpdateCall(callControlInfo));
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// UI thread: CallList follows the update, the update is raised, and the call UI opens for
        /// a new incoming call or closes for a call that turned Idle.
        /// </summary>
        private void UpdateCall(CallControlInfo callControlInfo)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            string callId = callControlInfo.CallId;
            string previousCallId = callControlInfo.PreviousCallId;
            bool renamedCallUi = false;
            if (callControlInfo.IsCallIdChanged && !string.IsNullOrEmpty(previousCallId) && CallList.Contains(previousCallId))
            {
                // The server renamed the call: it keeps its place and its answered mark.
                CallList.Remove(previousCallId);
                callOrder[callOrder.IndexOf(previousCallId)] = callId;
                if (answeredCalls.Remove(previousCallId))
                {
                    answeredCalls.Add(callId);
                }
                // The call UI finds a renamed call by its former id and takes the new one.
                renamedCallUi = callUiCalls.Remove(previousCallId);
                CallList[callId] = callControlInfo;
            }

            bool known = CallList.Contains(callId);
            if (callControlInfo.CallStatus == Idle)
            {
                bool callAnswered = answeredCalls.Remove(callId);
                callUiCalls.Remove(callId);
                CallList.Remove(callId);
                callOrder.Remove(callId);
                RaiseCallControlCommandReceived(callControlInfo);
                if (known && null != thisAddIn && null != thisAddIn.CallUiManager)
                {
                    thisAddIn.CallUiManager.DeinitializeCallUi(callControlInfo, callAnswered);
                }
            }
            else
            {
                CallList[callId] = callControlInfo;
                if (!known)
                {
                    callOrder.Add(callId);
                }
                if ((callControlInfo.CallStatus == "Talking" || callControlInfo.CallStatus == "Hold"
                    || callControlInfo.CallStatus == "Conferenced") && !answeredCalls.Contains(callId))
                {
                    answeredCalls.Add(callId);
                }
                RaiseCallControlCommandReceived(callControlInfo);
                if (((!known && callControlInfo.CallStatus == "IncomingRinging") || renamedCallUi) && null != thisAddIn && null != thisAddIn.CallUiManager)
                {
                    if (!callUiCalls.Contains(callId))
                    {
                        callUiCalls.Add(callId);
                    }
                    thisAddIn.CallUiManager.InitializeCallUi(callControlInfo);
                }
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        private void RaiseCallControlCommandReceived(CallControlInfo callControlInfo)
        {
            CallControlDelegateEventHandler handler = CallControlCommandReceived;
            if (null != handler)
            {
                try
                {
                    handler(callControlInfo);
                }
                catch (Exception e)
                {
                    ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), e.Message, e);
                }
            }
        }

        #endregion
    }
}
