namespace Lorvolin.CA.OutlookIntegrationCommon.Common.MessageBox
{
    // SKELETON: to be implemented (issue 3)
    public class MessageBoxForm : System.Windows.Forms.Form
    {
        public enum ButtonType { OK, OKCancel, YesNo }
        public enum IconType { None, Information, Warning, Error, Question }
    }
}
