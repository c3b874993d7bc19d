/*
 * Outgoing account requests are wrapped as lambdas and handed to the shared
 * DataConnectorManager.Send, which logs and skips them while no channel is open. Incoming account
 * news takes the other path: CAServiceCallback, or the manager's fault handler for a lost link,
 * calls an internal On* method, which hands the values to whatever listeners are subscribed. No
 * marshalling happens here, so listeners run on the calling thread and must switch to the UI
 * thread themselves. Results of requests are never returned; they come back, if at all, as later
 * notifications.
 */
using System.Collections.Generic;
using System.Reflection;
using Lorvolin.LoggerIF;

namespace Lorvolin.CA.OutlookIntegrationCommon.Connection
{
    /// <summary>
    /// The server reports the login status ("Log In" / "Log Out") and the licensed features.
    /// </summary>
    public delegate void LoginStatusNotifyEventHandler(string loginStatus, List<string> licensedFeatures);

    /// <summary>
    /// The server reports a language ("en", "ja").
    /// </summary>
    public delegate void LanguageNotifyEventHandler(string language);

    /// <summary>
    /// The server reports the presence states the user may choose and the user's own state.
    /// </summary>
    public delegate void PresenceStatesNotifyEventHandler(List<string> presenceStates, string ownPresenceState);

    /// <summary>
    /// The server reports a colleague's presence.
    /// </summary>
    public delegate void PresenceNotifyEventHandler(string colleague, string presenceState);

    /// <summary>
    /// Log-in, log-out and presence requests, and the server's account notifications (raised on
    /// the WCF thread).
    /// </summary>
    public class AccountConnector
    {
        /// <summary>
        /// Owner of the channel; every request goes through its Send, so none of these methods
        /// throws for a missing or broken connection.
        /// </summary>
        private readonly DataConnectorManager manager;

        /// <summary>
        /// Only DataConnectorManager's constructor creates it, so there is one instance per manager
        /// singleton.
        /// </summary>
        internal AccountConnector(DataConnectorManager manager)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            this.manager = manager;
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Also raised with "Log Out" and an empty feature list when the manager sees the channel
        /// fault.
        /// </summary>
        public event LoginStatusNotifyEventHandler NotifyLoginStatusChanged;

        public event LanguageNotifyEventHandler NotifyLanguageChanged;

        public event PresenceStatesNotifyEventHandler NotifyPresenceStatesChanged;

        public event PresenceNotifyEventHandler NotifyPresenceChanged;

        /// <summary>
        /// The lambda captures userName and runs only if a channel exists at send time; the
        /// resulting status arrives later through NotifyLoginStatusChanged.
        /// </summary>
        public void Login(string userName)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            manager.Send(MethodBase.GetCurrentMethod(), service => service.Login(userName));
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        public void Logout()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            manager.Send(MethodBase.GetCurrentMethod(), service => service.Logout());
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Sends the state name as given; a failed or skipped send is only logged, so callers get
        /// no sign of it.
        /// </summary>
        public void SetPresence(string presenceState)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            manager.Send(MethodBase.GetCurrentMethod(), service => service.SetPresence(presenceState));
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// CAServiceCallback replaces a null feature list with an empty one and the fault handler
        /// passes an empty list, so from these callers listeners never get null.
        /// </summary>
        internal void OnLoginStatusChanged(string loginStatus, List<string> licensedFeatures)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            // Copying the delegate first means a listener unsubscribing on another thread between
            // the check and the call cannot cause a NullReferenceException; each On* method does
            // the same.
            LoginStatusNotifyEventHandler handler = NotifyLoginStatusChanged;
            if (null != handler)
            {
                handler(loginStatus, licensedFeatures);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        internal void OnLanguageChanged(string language)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            LanguageNotifyEventHandler handler = NotifyLanguageChanged;
            if (null != handler)
            {
                handler(language);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        internal void OnPresenceStatesChanged(List<string> presenceStates, string ownPresenceState)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            PresenceStatesNotifyEventHandler handler = NotifyPresenceStatesChanged;
            if (null != handler)
            {
                handler(presenceStates, ownPresenceState);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        internal void OnPresenceChanged(string colleague, string presenceState)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            PresenceNotifyEventHandler handler = NotifyPresenceChanged;
            if (null != handler)
            {
                handler(colleague, presenceState);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }
    }
}
