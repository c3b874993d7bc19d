using Lorvolin.CA.OutlookIntegration2010.ExplorerRibbonsTab;

namespace Lorvolin.CA.OutlookIntegration2010.ExplorerRibbonItems
{
    // SKELETON: to be implemented (issue 7)
    public class CallControlRibbonItem : AbstractExplorerRibbonItem
    {
        public CallControlRibbonItem(AbstractExplorerRibbonTab ribbonTab) : base(ribbonTab)
        {
        }
    }
}
