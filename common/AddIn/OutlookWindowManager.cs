namespace Lorvolin.CA.OutlookIntegrationCommon.AddIn
{
    // SKELETON: to be implemented (issue 3)
    public class OutlookWindowManager
    {
        private static readonly OutlookWindowManager instance = new OutlookWindowManager();
        public static OutlookWindowManager Instance { get { return instance; } }
        public DisplayType CheckDisplay(string windowType, string featureName, string messageType) { return DisplayType.Hidden; }
    }
}
