namespace Lorvolin.CA.OutlookIntegrationCommon.Common
{
    // SKELETON: to be implemented (issue 3)
    public class ProcessHelper
    {
        private static readonly ProcessHelper instance = new ProcessHelper();
        public static ProcessHelper Instance { get { return instance; } }
        public bool StartDefaultApplication(string path) { return false; }
        public bool StartDefaultBrowser(string url) { return false; }
    }
}
