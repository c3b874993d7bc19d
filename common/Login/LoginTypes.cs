namespace Lorvolin.CA.OutlookIntegrationCommon.Login
{
    /// <summary>
    /// Raised with "Log In" or "Log Out".
    /// </summary>
    public delegate void LoginStatusChangeEventHandler(string loginStatus);
}
