namespace Lorvolin.CA.OutlookIntegrationCommon.PresencePanel
{
    // SKELETON: to be implemented (issue 7)
    public class PanelScreenData
    {
        public int XPos { get; set; }
        public int YPos { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
    }
}
