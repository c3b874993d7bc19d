using System.Collections.Generic;
using System.Reflection;
using Lorvolin.LoggerIF;

namespace Lorvolin.CA.OutlookIntegrationCommon.AddIn
{
    /// <summary>
    /// Licensed-feature checks. A feature is supported only when the licence the CA server reported
    /// lists it, and enabled only when it is supported and the user is logged in. The CA link hands
    /// in the licence and the log-in state through UpdateAvailability.
    /// </summary>
    public static class FeatureManager
    {
        #region Fields

        /// <summary>
        /// Guards licensedFeatures and loggedIn: the CA link writes them on its own thread.
        /// </summary>
        private static readonly object lockObject = new object();

        /// <summary>
        /// Feature names the reported licence lists.
        /// </summary>
        private static HashSet<string> licensedFeatures = new HashSet<string>();

        /// <summary>
        /// Whether the user is logged in to the CA server.
        /// </summary>
        private static bool loggedIn;

        #endregion

        #region Events

        /// <summary>
        /// Raised on every UpdateAvailability; may be raised on a non-UI thread.
        /// </summary>
        public static event AvailabilityEventHandler AvailabilityUpdated;

        #endregion

        #region Methods

        /// <summary>
        /// Checks whether the reported licence lists the feature.
        /// </summary>
        /// <param name="featureName">Feature name, e.g. "Call.Outgoing".</param>
        /// <returns>True when the feature is licensed.</returns>
        public static bool CheckSupported(string featureName)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            bool supported;
            lock (lockObject)
            {
                supported = (null != featureName) && licensedFeatures.Contains(featureName);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return supported;
        }

        /// <summary>
        /// Checks whether the feature is licensed and the user is logged in.
        /// </summary>
        /// <param name="featureName">Feature name, e.g. "Call.Outgoing".</param>
        /// <returns>True when the feature can be used now.</returns>
        public static bool CheckEnabled(string featureName)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            bool enabled;
            lock (lockObject)
            {
                enabled = loggedIn && (null != featureName) && licensedFeatures.Contains(featureName);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return enabled;
        }

        /// <summary>
        /// Takes the licence and the log-in state the CA server reported and raises AvailabilityUpdated.
        /// </summary>
        /// <param name="licensedFeatures">Feature names the licence lists; null for none.</param>
        /// <param name="loggedIn">Whether the user is logged in.</param>
        public static void UpdateAvailability(IEnumerable<string> licensedFeatures, bool loggedIn)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            lock (lockObject)
            {
                FeatureManager.licensedFeatures = (null != licensedFeatures) ? new HashSet<string>(licensedFeatures) : new HashSet<string>();
                FeatureManager.loggedIn = loggedIn;
            }
            DebugLog.Instance.Info(MethodBase.GetCurrentMethod(), "Licensed features: " + FeatureManager.licensedFeatures.Count + ", logged in: " + loggedIn);

            AvailabilityEventHandler handler = AvailabilityUpdated;
            if (null != handler)
            {
                handler();
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        #endregion
    }
}
