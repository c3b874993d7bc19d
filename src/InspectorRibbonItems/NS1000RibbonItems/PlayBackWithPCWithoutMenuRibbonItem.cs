/*
 * Ribbon button that plays a voice file stored with the item, using the PC's default application
 * for that file. The constructor takes the voice file list from the tab's FilePathCollection, if
 * the tab has one. OnAction opens only the first file and shows an error box when it cannot be
 * started. UpdateLanguage refreshes the caption.
 */
using System.Collections.Generic;
using Microsoft.Office.Core;
using Lorvolin.LoggerIF;
using Lorvolin.CA.OutlookIntegrationCommon.Common;
using Lorvolin.CA.OutlookIntegrationCommon.Interface;
using Lorvolin.CA.OutlookIntegrationCommon.Language;
using Lorvolin.CA.OutlookIntegrationDataContracts;
using Lorvolin.CA.OutlookIntegrationCommon.AddIn;
using Lorvolin.CA.OutlookIntegrationCommon.Features.NS1000;
using Lorvolin.CA.OutlookIntegration2010.Properties;
using IO = System.IO;

namespace Lorvolin.CA.OutlookIntegration2010.InspectorRibbonItems.NS1000RibbonItems
{
    /// <summary>
    /// caption="Play by with PC as extension"
    /// condition="Has Playback sound"
    /// action="Play the sound with PC as extension"
    /// </summary>
    class PlayBackWithPCWithoutMenuRibbonItem : AbstractNS1000RibbonItem
    {
        /// <summary>
        /// Stays null when the tab has no file collection or no Voice entry; OnAction then does
        /// nothing.
        /// </summary>
        private List<IO.FileInfo> soundPathList;

        internal PlayBackWithPCWithoutMenuRibbonItem(InspectorRibbonTab.InspectorNS1000RibbonTab ribbonTab)
            : base(ribbonTab)
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            this.FeatureName = "NS1000.PlayBackWithPCWithoutMenu";
            this.Caption = OILanguageController.GetInstance.NS1000.PlaybackWithPC;
            this.Image = global::Lorvolin.CA.OutlookIntegration2010.Properties.Resources.playbackPC_png32;
            if (ribbonTab != null && ribbonTab.FilePathCollection != null && ribbonTab.FilePathCollection.ContainsKey(FileType.Voice))
            {
                // The list is taken once here, so files the tab gains later are not seen by this
                // item.
                this.soundPathList = ribbonTab.FilePathCollection[FileType.Voice];
            }
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        #region IRibbonExtensibility Members

        public override void OnAction()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            // Both a null list and an empty list make the click do nothing, and no message is
            // shown.
            if (this.soundPathList != null && this.soundPathList.Count > 0)
            {
                // Only the first voice file is played, even when the list holds several.
                if (!ProcessHelper.Instance.StartDefaultApplication(this.soundPathList[0].FullName))
                {
                    // A false result from StartDefaultApplication, such as a file with no
                    // associated player, shows the failed-to-play error.
                    MessageBoxManager.Instance.ShowModalMessageBox(OILanguageController.GetInstance.ErrorMessage.Category,
                        OILanguageController.GetInstance.ErrorMessage.ErrorFailedToPlaySound);
                }
            }
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        #endregion

        protected override void UpdateLanguage()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            // The caption is refreshed before the base update so the new language text is in
            // place.
            this.Caption = OILanguageController.GetInstance.NS1000.PlaybackWithPC;
            base.UpdateLanguage();
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }
    }
}
