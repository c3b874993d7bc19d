using Lorvolin.CA.OutlookIntegration2010.Explorer;
using Lorvolin.CA.OutlookIntegrationCommon.PresencePanel;

namespace Lorvolin.CA.OutlookIntegration2010.Features.Presence
{
    // SKELETON: to be implemented (issue 7)
    public delegate void PanelOrientationUpdatedEventHandler(object sender, string orientation);
    public delegate void PanelOrientationClosedEventHandler(object sender);

    public class PresenceCustomTaskPaneManager
    {
        public PresenceCustomTaskPaneManager(WrappedExplorer wrappedExplorer) { }
        public event PanelOrientationUpdatedEventHandler PanelOrientationUpdated;
        public event PanelOrientationClosedEventHandler PanelOrientationClosed;
        public PanelScreenData ScreenData { get; set; }
        public string DockOrientation { set { } }
        public void InitializeUserControl(string startupView) { }
        public PanelScreenData GetPanelScreenData() { return new PanelScreenData(); }
        public void ShowPresencePaneControl(string orientation) { }
        public void HideControl() { }
        public void Deinitialize() { }
        public void Dispose() { }
    }
}
