/*
 * Defines the Settings button of the NS1000 inspector ribbon tab. The constructor fixes its
 * feature name, caption and icon, and the base class passes that feature name to the window
 * manager to decide whether the button is visible. A click opens the configured web URL in the
 * default browser. A language change refreshes the caption.
 */
namespace Lorvolin.CA.OutlookIntegration2010.InspectorRibbonItems.NS1000RibbonItems
{
    using System;
    using System.Reflection;
    using Lorvolin.CA.OutlookIntegration2010.InspectorRibbonTab;
    using Lorvolin.CA.OutlookIntegration2010.Properties;
    using Lorvolin.CA.OutlookIntegrationCommon.AddIn;
    using Lorvolin.CA.OutlookIntegrationCommon.Common;
    using Lorvolin.CA.OutlookIntegrationCommon.Features.NS1000;
    using Lorvolin.CA.OutlookIntegrationCommon.Language;
    using Lorvolin.LoggerIF;

    /// <summary>
    /// Class for SettingsRibbonItem
    /// </summary>
    internal class SettingsRibbonItem : AbstractNS1000RibbonItem
    {
        #region constructor

        /// <summary>
        /// Initializes a new instance of the SettingsRibbonItem class.
        /// </summary>
        /// <param name="ribbonTab">The instance of AbstractInspectorRibbonTab.</param>
        internal SettingsRibbonItem(InspectorNS1000RibbonTab ribbonTab)
            : base(ribbonTab)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            // This key, together with the tab's message type, is what CheckSupported looks up, and
            // only a Normal display result makes the button visible.
            this.FeatureName = "NS1000.Settings";
            this.Caption = OILanguageController.GetInstance.NS1000.Settings;
            this.Image = Resources.setting_png32;
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// OnAction
        /// </summary>
        public override void OnAction()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            try
            {
                // The URL comes from the add-in's settings manager, reached through the inspector
                // wrapper's manager and controller chain, and it is read again on every click.
                string weburl = WrappedInspector.Manager.ThisAddIn.Controller.SettingsManager.GetWebMCUrl;
                // A false result means the browser could not be started, and the user then gets a
                // modal error rather than no response.
                if (!ProcessHelper.Instance.StartDefaultBrowser(weburl))
                {
                    MessageBoxManager.Instance.ShowModalMessageBox(OILanguageController.GetInstance.ErrorMessage.Category, OILanguageController.GetInstance.ErrorMessage.ErrorWebMcURLNotAvailable);
                }
            }
            catch (Exception exception)
            {
                // The exception is only logged and not rethrown, so the click ends without an
                // error reaching the caller.
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), exception.Message);
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }
        #endregion

        #region UpdateLanguage

        /// <summary>
        /// UpdateLanguage
        /// </summary>
        protected override void UpdateLanguage()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            // The caption is read again from the language controller before the base call, so the
            // new text is already set when the base method runs.
            this.Caption = OILanguageController.GetInstance.NS1000.Settings;
            base.UpdateLanguage();
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }
        #endregion 
    }
}
