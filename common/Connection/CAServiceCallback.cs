/*
 * Each callback method passes Raise a value to log and a lambda that forwards to the matching
 * connector's internal On* method, reached through the manager at call time. Null lists from the
 * server become empty lists before listeners see them. Because UseSynchronizationContext is false
 * and ConcurrencyMode is Multiple, callbacks are not posted to the UI thread and several may run
 * at once.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.ServiceModel;
using Lorvolin.CA.OutlookIntegrationDataContracts;
using Lorvolin.LoggerIF;

namespace Lorvolin.CA.OutlookIntegrationCommon.Connection
{
    /// <summary>
    /// Receives the CA server's notifications on WCF threads and raises them as the connectors'
    /// events. A listener's failure is logged and never reaches the channel.
    /// </summary>
    [CallbackBehavior(UseSynchronizationContext = false, ConcurrencyMode = ConcurrencyMode.Multiple)]
    internal class CAServiceCallback : ICAServiceCallback
    {
        /// <summary>
        /// The connectors are read from its properties each time a callback fires.
        /// </summary>
        private readonly DataConnectorManager manager;

        public CAServiceCallback(DataConnectorManager manager)
        {
            this.manager = manager;
        }

        /// <summary>
        /// A null feature list becomes an empty list so listeners can enumerate it without a null
        /// check.
        /// </summary>
        public void LoginStatusChanged(string loginStatus, List<string> licensedFeatures)
        {
            Raise(MethodBase.GetCurrentMethod(), loginStatus,
                () => manager.AccountConnector.OnLoginStatusChanged(loginStatus, licensedFeatures ?? new List<string>()));
        }

        /// <summary>
        /// The call info is forwarded unchanged, even when null.
        /// </summary>
        public void CallStateChanged(CallControlInfo callControlInfo)
        {
            Raise(MethodBase.GetCurrentMethod(), callControlInfo,
                () => manager.CallConnector.OnCallStateChanged(callControlInfo));
        }

        public void LanguageChanged(string language)
        {
            Raise(MethodBase.GetCurrentMethod(), language, () => manager.AccountConnector.OnLanguageChanged(language));
        }

        /// <summary>
        /// Only the user's own state is logged; a null state list becomes an empty list.
        /// </summary>
        public void PresenceStatesChanged(List<string> presenceStates, string ownPresenceState)
        {
            Raise(MethodBase.GetCurrentMethod(), ownPresenceState,
                () => manager.AccountConnector.OnPresenceStatesChanged(presenceStates ?? new List<string>(), ownPresenceState));
        }

        public void PresenceChanged(string colleague, string presenceState)
        {
            // The logged value joins both strings with a space, for example "alice Busy".
            Raise(MethodBase.GetCurrentMethod(), colleague + " " + presenceState,
                () => manager.AccountConnector.OnPresenceChanged(colleague, presenceState));
        }

        /// <summary>
        /// Nothing is returned here; ContactConnector has a separate response request for the
        /// answer.
        /// </summary>
        public void GetOutlookContactName(string callerNumber)
        {
            Raise(MethodBase.GetCurrentMethod(), callerNumber, () => manager.ContactConnector.OnGetOutlookContactName(callerNumber));
        }

        public void GetOutlookContactNameList(List<string> callerNumbers)
        {
            Raise(MethodBase.GetCurrentMethod(), callerNumbers,
                () => manager.ContactConnector.OnGetOutlookContactNameList(callerNumbers ?? new List<string>()));
        }

        /// <summary>
        /// The catch swallows every listener exception after logging it, so Exit is always logged
        /// and the callback returns normally to WCF.
        /// </summary>
        private static void Raise(MethodBase method, object data, Action raise)
        {
            DebugLog.Instance.Enter(method);
            DebugLog.Instance.Info(method, data, " received");
            try
            {
                raise();
            }
            catch (Exception e)
            {
                ErrorLog.Instance.Error(method, e.Message, e);
            }
            DebugLog.Instance.Exit(method);
        }
    }
}
