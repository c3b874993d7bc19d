using Lorvolin.CA.OutlookIntegrationCommon.AddIn;
using Lorvolin.CA.OutlookIntegrationCommon.Interface;
namespace Lorvolin.CA.OutlookIntegrationCommon.RibbonContact
{
    // SKELETON: to be implemented (issue 6)
    public class RibbonContactMenu : IContactMenu
    {
        public string PhoneNumber { get; set; }
        public void SetController(AddInController controller) { }
        public string ShowEmailContextMenu(int x, int y) { return string.Empty; }
        public string ShowContactContextMenu(int x, int y, bool flag) { return string.Empty; }
    }
}
