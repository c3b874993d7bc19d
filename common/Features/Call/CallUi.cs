using Lorvolin.CA.OutlookIntegrationCommon.Interface;
using Lorvolin.CA.OutlookIntegrationDataContracts;
namespace Lorvolin.CA.OutlookIntegrationCommon.Features.Call
{
    // SKELETON: to be implemented (issue 5)
    public class CallUi
    {
        public CallControlInfo CallControlInfo { get; set; }
        public IContactContextMenu ContactInfo { get; set; }
        public object ContactItem { get; set; }
        public bool IsContactItemOccupied { get; set; }
        public bool IsShown { get; set; }
    }
}
