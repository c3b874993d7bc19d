namespace Lorvolin.CA.OutlookIntegrationCommon.RibbonXControls
{
    // SKELETON: to be implemented (issue 3)
    public static class RibbonXControls
    {
        public static string GetRibbonXmlMenuInitialize { get { return string.Empty; } }
        public static string GetRibbonXmlMenuEnd { get { return string.Empty; } }
        public static string GetButtonId { get { return string.Empty; } }
        public static string CreateRibbonXmlButtonWithCallbackLabel(string id, string getLabelCallback, string visible, string enabled, string onActionCallback, string tag) { return string.Empty; }
    }
}
