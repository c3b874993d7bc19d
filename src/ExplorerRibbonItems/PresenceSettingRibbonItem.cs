using Lorvolin.CA.OutlookIntegration2010.ExplorerRibbonsTab;

namespace Lorvolin.CA.OutlookIntegration2010.ExplorerRibbonItems
{
    // SKELETON: to be implemented (issue 7)
    public class PresenceSettingRibbonItem : AbstractExplorerRibbonItem
    {
        public PresenceSettingRibbonItem(AbstractExplorerRibbonTab ribbonTab) : base(ribbonTab)
        {
        }
    }
}
