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
        private readonly DataConnectorManager manager;

        internal AccountConnector(DataConnectorManager manager)
        {
            this.manager = manager;
        }

        public event LoginStatusNotifyEventHandler NotifyLoginStatusChanged;

        public event LanguageNotifyEventHandler NotifyLanguageChanged;

        public event PresenceStatesNotifyEventHandler NotifyPresenceStatesChanged;

        public event PresenceNotifyEventHandler NotifyPresenceChanged;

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

        public void SetPresence(string presenceState)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            manager.Send(MethodBase.GetCurrentMethod(), service => service.SetPresence(presenceState));
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        internal void OnLoginStatusChanged(string loginStatus, List<string> licensedFeatures)
        {
            LoginStatusNotifyEventHandler handler = NotifyLoginStatusChanged;
            if (null != handler)
            {
                handler(loginStatus, licensedFeatures);
            }
        }

        internal void OnLanguageChanged(string language)
        {
            LanguageNotifyEventHandler handler = NotifyLanguageChanged;
            if (null != handler)
            {
                handler(language);
            }
        }

        internal void OnPresenceStatesChanged(List<string> presenceStates, string ownPresenceState)
        {
            PresenceStatesNotifyEventHandler handler = NotifyPresenceStatesChanged;
            if (null != handler)
            {
                handler(presenceStates, ownPresenceState);
            }
        }

        internal void OnPresenceChanged(string colleague, string presenceState)
        {
            PresenceNotifyEventHandler handler = NotifyPresenceChanged;
            if (null != handler)
            {
                handler(colleague, presenceState);
            }
        }
    }
}
