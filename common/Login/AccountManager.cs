namespace Lorvolin.CA.OutlookIntegrationCommon.Login
{
    // SKELETON: to be implemented (issue 4)
    public class AccountManager
    {
        public event LoginStatusChangeEventHandler LoginStatusChanged;
    }
}
