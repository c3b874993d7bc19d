/*
 * A ribbon button of the NS1000 inspector tab that asks for an item's voice file to be played on
 * the user's phone. The constructor sets the feature name, caption and image and takes the tab's
 * Voice file list. OnAction reaches the add-in controller's UmaManager through the wrapped
 * inspector and hands it the first file's full path. UpdateLanguage re-reads the caption from the
 * language controller before the base update runs.
 */
using System;
using System.Collections.Generic;
using Lorvolin.LoggerIF;
using Lorvolin.CA.OutlookIntegrationCommon.Language;
using Lorvolin.CA.OutlookIntegrationCommon.Features.NS1000;
using IO = System.IO;

namespace Lorvolin.CA.OutlookIntegration2010.InspectorRibbonItems.NS1000RibbonItems
{
    /// <summary>
    /// caption="Play back with phone"
    /// condition="Has Playback sound"
    /// action="Play the sound on the user's phone through the CA server"
    /// </summary>
    class PlayBackWithPhoneWithoutMenuRibbonItem : AbstractNS1000RibbonItem
    {
        /// <summary>
        /// Null when the tab, its file collection or its Voice entry is missing; OnAction then does
        /// nothing, as it also does for an empty list.
        /// </summary>
        private List<IO.FileInfo> soundPathList;

        internal PlayBackWithPhoneWithoutMenuRibbonItem(InspectorRibbonTab.InspectorNS1000RibbonTab ribbonTab)
            : base(ribbonTab)
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            this.FeatureName = "NS1000.PlayBackWithPhoneWithoutMenu";
            this.Caption = OILanguageController.GetInstance.NS1000.PlaybackWithPhone;
            this.Image = global::Lorvolin.CA.OutlookIntegration2010.Properties.Resources.playbackphone_png32;
            // The list is taken once, at construction, as the PC button does.
            if (ribbonTab != null && ribbonTab.FilePathCollection != null && ribbonTab.FilePathCollection.ContainsKey(FileType.Voice))
            {
                this.soundPathList = ribbonTab.FilePathCollection[FileType.Voice];
            }
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        #region IRibbonExtensibility Members

        public override void OnAction()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            // Only the first sound file is played; the CA server plays it on the user's phone.
            if (this.soundPathList != null && this.soundPathList.Count > 0)
            {
                try
                {
                    IO.FileInfo firstVoiceFile = this.soundPathList[0];
                    // A failure anywhere on this chain, whether a null link or an error thrown by
                    // CallUma, is logged below and goes no further than this method.
                    this.WrappedInspector.Manager.ThisAddIn.Controller.UmaManager.CallUma(firstVoiceFile.FullName);
                }
                catch (Exception e)
                {
                    ErrorLog.Instance.Error(System.Reflection.MethodBase.GetCurrentMethod(), e.Message, e);
                }
            }
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        #endregion

        protected override void UpdateLanguage()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            this.Caption = OILanguageController.GetInstance.NS1000.PlaybackWithPhone;
            base.UpdateLanguage();
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }
    }
}
