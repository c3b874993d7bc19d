namespace Lorvolin.CA.OutlookIntegrationCommon.PresencePanel
{
    /// <summary>
    /// Screen position and size of the presence panel, as saved in the settings.
    /// </summary>
    public class PanelScreenData
    {
        /// <summary>
        /// Left edge of the panel on the screen
        /// </summary>
        public int XPos { get; set; }

        /// <summary>
        /// Top edge of the panel on the screen
        /// </summary>
        public int YPos { get; set; }

        /// <summary>
        /// Width of the panel
        /// </summary>
        public int Width { get; set; }

        /// <summary>
        /// Height of the panel
        /// </summary>
        public int Height { get; set; }
    }
}
