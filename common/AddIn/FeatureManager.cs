using System.Collections.Generic;
namespace Lorvolin.CA.OutlookIntegrationCommon.AddIn
{
    // SKELETON: to be implemented (issue 3)
    public static class FeatureManager
    {
        public static event AvailabilityEventHandler AvailabilityUpdated;
        public static bool CheckSupported(string featureName) { return false; }
        public static bool CheckEnabled(string featureName) { return false; }
        public static void UpdateAvailability(IEnumerable<string> licensedFeatures, bool loggedIn) { if (AvailabilityUpdated != null) AvailabilityUpdated(); }
    }
}
