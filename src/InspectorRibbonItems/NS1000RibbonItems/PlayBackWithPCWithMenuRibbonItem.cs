namespace Lorvolin.CA.OutlookIntegration2010.InspectorRibbonItems.NS1000RibbonItems
{
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using Lorvolin.CA.OutlookIntegration2010.InspectorRibbonTab;
    using Lorvolin.CA.OutlookIntegrationCommon.Features.NS1000;
    using Lorvolin.CA.OutlookIntegrationCommon.Language;
    using Lorvolin.LoggerIF;
    using RibbonXControls = Lorvolin.CA.OutlookIntegrationCommon.RibbonXControls;
    /// <summary>
    /// This is a dynamic menu with one button for each audio file the inspector ribbon tab holds.
    /// Each button plays its file back on the PC with the default application.
    /// </summary>
    internal class PlayBackWithPCWithMenuRibbonItem : AbstractNS1000RibbonItem
    {
        #region Properties
        /// <summary>
        /// List of File Paths
        /// </summary>
        List<FileInfo> soundPathList = null;
        #endregion Properties
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="PlayBackWithPCWithMenuRibbonItem"/> class.
        /// </summary>
        /// <param name="ribbonTab">The NS1000 ribbon tab holding this item.</param>
        internal PlayBackWithPCWithMenuRibbonItem(InspectorNS1000RibbonTab ribbonTab)
            : base(ribbonTab)
        {
            // The audio file list is read once, here in the constructor, as the phone menu does.
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

            this.FeatureName = "NS1000.PlayBackWithPCWithMenu";
            this.Caption = OILanguageController.GetInstance.NS1000.PlaybackWithPC;
            this.Image = Properties.Resources.playbackPC_png32;
            // Without a tab, a file collection or a voice entry, soundPathList stays null and the
            // menu is empty.
            if ((null != ribbonTab)
                && (null != ribbonTab.FilePathCollection)
                && ribbonTab.FilePathCollection.ContainsKey(FileType.Voice))
            {
                soundPathList = ribbonTab.FilePathCollection[FileType.Voice];
            }
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }
        #endregion Constructor
        #region Overrides
        /// <summary>
        /// Updates Label on Ribbon
        /// </summary>
        protected override void UpdateLanguage()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            this.Caption = OILanguageController.GetInstance.NS1000.PlaybackWithPC;
            base.UpdateLanguage();
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Recreates the Dynamic Menu
        /// </summary>
        /// <returns>The menu's ribbon XML, or an empty string when there is no audio file.</returns>
        public override string GetContent()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
            return CreateDynamicMenu();
        }
        #endregion Overrides
        /// <summary>
        /// Dynamically creates ribbonxml for menu items
        /// </summary>
        /// <returns>The menu's ribbon XML.</returns>
        private string CreateDynamicMenu()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            StringBuilder toReturn = new StringBuilder(string.Empty);
            try
            {
                if (null != soundPathList && soundPathList.Count > 0)
                {
                    toReturn.Append(RibbonXControls.RibbonXControls.GetRibbonXmlMenuInitialize);
                    foreach (FileInfo path in this.soundPathList)
                    {
                        // The button carries the saved file's full path, which the click handler
                        // hands to the default application; the label callback shows its name.
                        toReturn.Append(RibbonXControls.RibbonXControls.
                            CreateRibbonXmlButtonWithCallbackLabel(RibbonXControls.RibbonXControls.GetButtonId,
                            "GetPlaybackWithPhoneAndPCRibbonLabel", "true", "true",
                            "PlayBackWithPCRibbonMenuItemClicked", path.FullName));
                    }
                    toReturn.Append(RibbonXControls.RibbonXControls.GetRibbonXmlMenuEnd);
                }
            }
            catch (System.Exception ex)
            {
                ErrorLog.Instance.Error(System.Reflection.MethodBase.GetCurrentMethod(), ex.Message, ex);
            }
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
            return toReturn.ToString();
        }
    }
}
