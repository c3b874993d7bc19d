using Lorvolin.CA.OutlookIntegrationDataContracts;

namespace Lorvolin.CA.OutlookIntegrationCommon.Call
{
    /// <summary>
    /// Raised with a call's state.
    /// </summary>
    public delegate void CallControlDelegateEventHandler(CallControlInfo callControlInfo);
}
