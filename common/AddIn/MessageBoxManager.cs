using Lorvolin.CA.OutlookIntegrationCommon.Common.MessageBox;
namespace Lorvolin.CA.OutlookIntegrationCommon.AddIn
{
    // SKELETON: to be implemented (issue 3)
    public class MessageBoxManager
    {
        private static readonly MessageBoxManager instance = new MessageBoxManager();
        public static MessageBoxManager Instance { get { return instance; } }
        public void ShowModelessMessageBox(string category, string message, string caption) { }
        public void CloseModelessMessageBox() { }
        public void ShowModalMessageBox(string category, string message) { }
        public void ShowModalMessageBox(string category, string message, MessageBoxForm.ButtonType buttonType, MessageBoxForm.IconType iconType) { }
    }
}
