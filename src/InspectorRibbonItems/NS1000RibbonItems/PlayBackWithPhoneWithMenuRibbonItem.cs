/*
 * Inspector ribbon item for the NS1000 feature whose dynamic menu lists the voice files known to
 * the ribbon tab. The constructor takes the Voice entry of the tab's file path collection. On each
 * call, GetContent builds the menu's RibbonX from that list: a menu start, one button per file
 * with label and click callbacks named by string, and a menu end. With no voice files the content
 * is an empty string.
 */
namespace Lorvolin.CA.OutlookIntegration2010.InspectorRibbonItems.NS1000RibbonItems
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using System.Windows.Forms;
    using Microsoft.Office.Core;
    using Microsoft.Office.Interop.Outlook;
    using Lorvolin.CA.OutlookIntegration2010.Inspector;
    using Lorvolin.CA.OutlookIntegration2010.ExplorerRibbonItems;
    using Lorvolin.CA.OutlookIntegration2010.InspectorRibbonTab;
    using Lorvolin.CA.OutlookIntegrationCommon.Features.NS1000;
    using Lorvolin.LoggerIF;
    using Lorvolin.CA.OutlookIntegration2010.Properties;
    using Lorvolin.CA.OutlookIntegrationCommon.Language;
    using RibbonXControls = Lorvolin.CA.OutlookIntegrationCommon.RibbonXControls;
    internal class PlayBackWithPhoneWithMenuRibbonItem : AbstractNS1000RibbonItem
    {
        #region Properties
        /// <summary>
        /// List of File Paths
        /// </summary>
        List<FileInfo> soundPathList = null;
        #endregion Properties
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="PlayBackWithPhoneWithMenuRibbonItem"/> class.
        /// Consturctor
        /// </summary>
        /// <param name="ribbonTab"></param>
        internal PlayBackWithPhoneWithMenuRibbonItem(InspectorNS1000RibbonTab ribbonTab)
            : base(ribbonTab)
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

            this.FeatureName = "NS1000.PlayBackWithPhoneWithMenu";
            this.Caption = OILanguageController.GetInstance.NS1000.PlaybackWithPhone;
            this.Image = Properties.Resources.playbackphone_png32;
            if ((null != ribbonTab)
                && (null != ribbonTab.FilePathCollection)
                && ribbonTab.FilePathCollection.ContainsKey(FileType.Voice))
            {
                // The list is taken once at construction from the Voice key; if the tab, its
                // collection or that key is missing, the field stays null and the menu content is
                // empty.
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
            // Only the caption is refreshed on a language change; the menu buttons get their
            // labels through the label callback named in CreateDynamicMenu.
            this.Caption = OILanguageController.GetInstance.NS1000.PlaybackWithPhone;
            base.UpdateLanguage();
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Recreates the Dynamic Menu
        /// </summary>
        /// <returns></returns>
        public override string GetContent()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
            // The menu XML is rebuilt on every request from the list's current entries rather than
            // kept between calls.
            return CreateDynamicMenu();
        }
        #endregion Overrides
        /// <summary>
        /// Dynamically creates ribbonxml for menu items
        /// </summary>
        /// <returns></returns>
        private string CreateDynamicMenu()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            StringBuilder toReturn = new StringBuilder(string.Empty);
            try
            {
                // A null or empty list yields an empty string, not an empty menu element. Example:
                // two files give the menu start, two button elements and the menu end.
                if (null != soundPathList && soundPathList.Count >0)
                {
                    toReturn.Append(RibbonXControls.RibbonXControls.GetRibbonXmlMenuInitialize);
                    foreach (FileInfo path in this.soundPathList)
                    {
                        // Each button names the GetPlaybackWithPhoneAndPCRibbonLabel label
                        // callback and the PlayBackWithPhoneRibbonMenuItemClicked click callback,
                        // and passes the file's Name, not its full path, as the last argument.
                        toReturn.Append(RibbonXControls.RibbonXControls.
                            CreateRibbonXmlButtonWithCallbackLabel(RibbonXControls.RibbonXControls.GetButtonId,
                            "GetPlaybackWithPhoneAndPCRibbonLabel", "true", "true",
                            "PlayBackWithPhoneRibbonMenuItemClicked", path.Name));
                    }
                    toReturn.Append(RibbonXControls.RibbonXControls.GetRibbonXmlMenuEnd);
                }
            }
            catch (System.Exception ex)
            {
                // On an exception the message is logged and the text built so far is returned.
                ErrorLog.Instance.Error(System.Reflection.MethodBase.GetCurrentMethod(), ex.Message);
            }
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
            return toReturn.ToString();
        }
    }
}
