/*
 * AccountManager mirrors the user's account state from the CA server. Initialize subscribes to the
 * connector that DataConnectorManager holds. Each connector notification is passed through
 * controller.InvokeOnUIThread, and only inside that call are the properties changed and events
 * raised, so UI code reads and writes this state on one thread. Login, Logout and SetPresence only
 * forward requests to the connector; any result comes back later as a notification, not as a
 * return value. Initialize has to run before the server's notifications can reach this object, and
 * Deinitialize removes the same four handlers.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Lorvolin.CA.OutlookIntegrationCommon.AddIn;
using Lorvolin.CA.OutlookIntegrationCommon.Connection;
using Lorvolin.CA.OutlookIntegrationCommon.Language;
using Lorvolin.LoggerIF;

namespace Lorvolin.CA.OutlookIntegrationCommon.Login
{
    /// <summary>
    /// The user's account at the CA server: log-in state (with the licence handed to
    /// FeatureManager), the language the server reports, the user's own presence and the
    /// colleagues' presence. Every event is raised on the UI thread.
    /// </summary>
    public class AccountManager
    {
        #region Fields

        /// <summary>
        /// Only this exact string counts as logged in when the licence is handed to FeatureManager;
        /// "Log Out" or any other status passes false.
        /// </summary>
        private const string LoggedIn = "Log In";

        /// <summary>
        /// Used only to move connector notifications onto the UI thread.
        /// </summary>
        private readonly AddInController controller;

        #endregion

        #region Constructor

        public AccountManager(AddInController controller)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            this.controller = controller;
            // Starting state until the server reports: logged out, no presence states, no own
            // state, no colleagues.
            LoginStatus = "Log Out";
            PresenceStates = new List<string>();
            PresenceState = string.Empty;
            ColleaguePresence = new Dictionary<string, string>();
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        #endregion

        #region Events and Properties

        /// <summary>
        /// "Log In" or "Log Out".
        /// </summary>
        public event LoginStatusChangeEventHandler LoginStatusChanged;

        /// <summary>
        /// The presence states offered or the user's own state changed.
        /// </summary>
        public event EventHandler PresenceUpdated;

        /// <summary>
        /// A colleague's presence changed.
        /// </summary>
        public event EventHandler ColleaguePresenceUpdated;

        /// <summary>
        /// "Log In" or "Log Out" (logged out until the server reports otherwise).
        /// </summary>
        public string LoginStatus { get; private set; }

        /// <summary>
        /// The presence states the server offers.
        /// </summary>
        public List<string> PresenceStates { get; private set; }

        /// <summary>
        /// The user's own presence state.
        /// </summary>
        public string PresenceState { get; private set; }

        /// <summary>
        /// Colleague → presence state.
        /// </summary>
        public Dictionary<string, string> ColleaguePresence { get; private set; }

        #endregion

        #region Public Methods

        public void Initialize()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            // The connector is read from the singleton on each call, so Deinitialize unsubscribes
            // only if the singleton still returns this same connector.
            AccountConnector connector = DataConnectorManager.Instance.AccountConnector;
            // Calling Initialize twice subscribes twice, and each notification would then be
            // handled twice.
            connector.NotifyLoginStatusChanged += new LoginStatusNotifyEventHandler(AccountConnector_NotifyLoginStatusChanged);
            connector.NotifyLanguageChanged += new LanguageNotifyEventHandler(AccountConnector_NotifyLanguageChanged);
            connector.NotifyPresenceStatesChanged += new PresenceStatesNotifyEventHandler(AccountConnector_NotifyPresenceStatesChanged);
            connector.NotifyPresenceChanged += new PresenceNotifyEventHandler(AccountConnector_NotifyPresenceChanged);
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        public void Deinitialize()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            AccountConnector connector = DataConnectorManager.Instance.AccountConnector;
            // Removing a freshly created delegate works because delegates compare equal by target
            // and method; one Deinitialize removes one subscription.
            connector.NotifyLoginStatusChanged -= new LoginStatusNotifyEventHandler(AccountConnector_NotifyLoginStatusChanged);
            connector.NotifyLanguageChanged -= new LanguageNotifyEventHandler(AccountConnector_NotifyLanguageChanged);
            connector.NotifyPresenceStatesChanged -= new PresenceStatesNotifyEventHandler(AccountConnector_NotifyPresenceStatesChanged);
            connector.NotifyPresenceChanged -= new PresenceNotifyEventHandler(AccountConnector_NotifyPresenceChanged);
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        public void Login(string userName)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            // LoginStatus does not change here; it changes only when the server's notification
            // arrives.
            DataConnectorManager.Instance.AccountConnector.Login(userName);
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        public void Logout()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            DataConnectorManager.Instance.AccountConnector.Logout();
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Asks the server to set the user's own presence; PresenceUpdated follows its answer.
        /// </summary>
        public void SetPresence(string presenceState)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            DataConnectorManager.Instance.AccountConnector.SetPresence(presenceState);
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        #endregion

        #region Private Methods

        private void AccountConnector_NotifyLoginStatusChanged(string loginStatus, List<string> licensedFeatures)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            // Status, feature availability and event happen in this order, so LoginStatusChanged
            // handlers already see the updated features. For example, "Log In" with ["Call"] gives
            // UpdateAvailability(["Call"], true), while "Log Out" gives false.
            controller.InvokeOnUIThread(() =>
            {
                LoginStatus = loginStatus;
                FeatureManager.UpdateAvailability(licensedFeatures, loginStatus == LoggedIn);
                // Copying the handler to a local avoids a null call if the last subscriber leaves
                // between the check and the call.
                LoginStatusChangeEventHandler handler = LoginStatusChanged;
                if (null != handler)
                {
                    handler(loginStatus);
                }
            });
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        private void AccountConnector_NotifyLanguageChanged(string language)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            // Through this path the language texts load and LanguageChanged is raised on the UI
            // thread.
            controller.InvokeOnUIThread(() => OILanguageManager.ChangeLanguage(language));
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        private void AccountConnector_NotifyPresenceStatesChanged(List<string> presenceStates, string ownPresenceState)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            controller.InvokeOnUIThread(() =>
            {
                // The connector's list object itself becomes PresenceStates; it is not copied.
                PresenceStates = presenceStates;
                PresenceState = ownPresenceState;
                EventHandler handler = PresenceUpdated;
                if (null != handler)
                {
                    handler(this, EventArgs.Empty);
                }
            });
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        private void AccountConnector_NotifyPresenceChanged(string colleague, string presenceState)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            controller.InvokeOnUIThread(() =>
            {
                // The indexer adds an unseen colleague or overwrites a known one; this method
                // never removes entries.
                ColleaguePresence[colleague] = presenceState;
                // The event does not say which colleague changed, so listeners re-read the whole
                // map.
                EventHandler handler = ColleaguePresenceUpdated;
                if (null != handler)
                {
                    handler(this, EventArgs.Empty);
                }
            });
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        #endregion
    }
}
