/*
 * Defines the View Fax button of the NS1000 inspector ribbon tab. At construction it takes the
 * list of fax files that the tab holds under FileType.Fax, and a click opens the first of them
 * with the system's default application. The base class passes the feature name to its visibility
 * check, and a language change refreshes the caption.
 */
namespace Lorvolin.CA.OutlookIntegration2010.InspectorRibbonItems.NS1000RibbonItems
{
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;
    using Lorvolin.CA.OutlookIntegration2010.InspectorRibbonTab;
    using Lorvolin.CA.OutlookIntegration2010.Properties;
    using Lorvolin.CA.OutlookIntegrationCommon.AddIn;
    using Lorvolin.CA.OutlookIntegrationCommon.Common;
    using Lorvolin.CA.OutlookIntegrationCommon.Features.NS1000;
    using Lorvolin.CA.OutlookIntegrationCommon.Language;
    using Lorvolin.LoggerIF;

    /// <summary>
    /// Class for ViewFaxRibbonItem
    /// </summary>
    internal class ViewFaxRibbonItem : AbstractNS1000RibbonItem
    {
        /// <summary>
        /// Field for faxFilePath
        /// </summary>
        private List<FileInfo> faxFilePath;

        #region constructor

        /// <summary>
        /// Initializes a new instance of the ViewFaxRibbonItem class.
        /// </summary>
        /// <param name="ribbonTab">The instance of AbstractInspectorRibbonTab.</param>
        internal ViewFaxRibbonItem(InspectorNS1000RibbonTab ribbonTab)
            : base(ribbonTab)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            // This key has the same format as the Settings item's, and CheckSupported combines it
            // with the message type to decide whether the button shows.
            this.FeatureName = "NS1000.ViewFax";
            this.Caption = OILanguageController.GetInstance.NS1000.ViewFax;
            this.Image = Resources.fax_png32;
            // Without a Fax entry, faxFilePath stays null and OnAction does nothing.
            if (ribbonTab != null && ribbonTab.FilePathCollection != null && ribbonTab.FilePathCollection.ContainsKey(FileType.Fax))
            {
                // The list is taken only once, here. OnAction uses this field and does not read
                // the tab's collection again.
                this.faxFilePath = ribbonTab.FilePathCollection[FileType.Fax];
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }
        #endregion

        #region OnAction

        /// <summary>
        /// OnAction
        /// </summary>
        public override void OnAction()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            // An empty list is handled like a missing one: nothing is opened and no message is
            // shown.
            if (this.faxFilePath != null && this.faxFilePath.Count > 0)
            {
                // Only the first file is opened, so if the list holds two faxes, this button never
                // shows the second.
                if (!ProcessHelper.Instance.StartDefaultApplication(this.faxFilePath[0].FullName))
                {
                    // This message appears only when the default application could not be started.
                    // Exceptions from these calls are not caught here and pass to the caller.
                    MessageBoxManager.Instance.ShowModalMessageBox(OILanguageController.GetInstance.ErrorMessage.Category, OILanguageController.GetInstance.ErrorMessage.ErrorFailedToViewFax);
                }
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        } 
        #endregion

        #region UpdateLanguage

        /// <summary>
        /// Updates the language to Ribbon Item
        /// </summary>
        protected override void UpdateLanguage()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            // The caption for the current language is loaded again before the base method runs.
            this.Caption = OILanguageController.GetInstance.NS1000.ViewFax;
            base.UpdateLanguage();
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }
        #endregion 
    }
}
