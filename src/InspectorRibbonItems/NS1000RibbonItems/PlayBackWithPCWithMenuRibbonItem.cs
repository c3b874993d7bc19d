using Lorvolin.CA.OutlookIntegration2010.InspectorRibbonItems;
using Lorvolin.CA.OutlookIntegration2010.InspectorRibbonTab;

namespace Lorvolin.CA.OutlookIntegration2010.InspectorRibbonItems.NS1000RibbonItems
{
    // SKELETON: to be implemented (issue 8)
    internal class PlayBackWithPCWithMenuRibbonItem : AbstractNS1000RibbonItem
    {
        internal PlayBackWithPCWithMenuRibbonItem(InspectorNS1000RibbonTab ribbonTab) : base(ribbonTab)
        {
        }
    }
}
