using System.Reflection;
using Lorvolin.CA.OutlookIntegrationCommon.Call;
using Lorvolin.CA.OutlookIntegrationDataContracts;
using Lorvolin.LoggerIF;

namespace Lorvolin.CA.OutlookIntegrationCommon.Connection
{
    /// <summary>
    /// Call commands, the call history window and voice playback on the phone, and the server's
    /// call-state updates (raised on the WCF thread).
    /// </summary>
    public class CallConnector
    {
        private readonly DataConnectorManager manager;

        internal CallConnector(DataConnectorManager manager)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            this.manager = manager;
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// A call changed its state (Idle: the call ended).
        /// </summary>
        public event CallControlDelegateEventHandler NotifyCallStateChanged;

        /// <summary>
        /// Sends a call command (see ICAService.CallCommand for the names).
        /// </summary>
        public void CallCommand(string command, string callId, string number)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            DebugLog.Instance.Info(MethodBase.GetCurrentMethod(), command + " callId=" + callId + " number=" + number);
            manager.Send(MethodBase.GetCurrentMethod(), service => service.CallCommand(command, callId, number));
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Asks the server to show its call history.
        /// </summary>
        public void ShowCallHistory()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            manager.Send(MethodBase.GetCurrentMethod(), service => service.ShowCallHistory());
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Asks the server to play a voice message on the user's phone.
        /// </summary>
        public void PlayVoiceMessage(string fileName)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            manager.Send(MethodBase.GetCurrentMethod(), service => service.PlayVoiceMessage(fileName));
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        internal void OnCallStateChanged(CallControlInfo callControlInfo)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            CallControlDelegateEventHandler handler = NotifyCallStateChanged;
            if (null != handler)
            {
                handler(callControlInfo);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }
    }
}
