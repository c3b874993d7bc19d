/*
 * Defines the explorer ribbon button for call history, under the feature name "Call.CallHistory".
 * The constructor sets its caption from the current language and its icon. A click reaches the
 * call manager through the owning explorer and the add-in, and a language change refreshes the
 * caption.
 */
namespace Lorvolin.CA.OutlookIntegration2010.ExplorerRibbonItems
{
    using System;
    using System.Reflection;
    using Microsoft.Office.Core;
    using Lorvolin.CA.OutlookIntegration2010.ExplorerRibbonsTab;
    using Lorvolin.CA.OutlookIntegration2010.Properties;
    using Lorvolin.LoggerIF;

    /// <summary>
    /// Define the class of CallHistoryRibbonItem.
    /// </summary>
    public class CallHistoryRibbonItem : AbstractExplorerRibbonItem
    {
        /// <summary>
        /// Initializes
        /// </summary>
        /// <param name="ribbonTab">Explorer ribbon tab.</param>
        public CallHistoryRibbonItem(AbstractExplorerRibbonTab ribbonTab)
            :
              base(ribbonTab)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            this.FeatureName = "Call.CallHistory";
            this.Caption = Lorvolin.CA.OutlookIntegrationCommon.Language.OILanguageController.GetInstance.Call.CallHistory;
            this.Image = Resources.call_history_png32;
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Instruct behavior for RabbonItem sa Call -> Call History.
        /// </summary>
        /// <param name="control">RabbonControl</param>
        public override void OnAction(IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            try
            {
                // The call manager is reached through the wrapped explorer's manager and the
                // add-in's controller, so a null anywhere on that path ends up in the catch below.
                this.WrappedExplorer.Manager.ThisAddIn.Controller.CallManager.ShowCallHistoryWindow();
            }
            catch (Exception ex)
            {
                // The error is logged and swallowed, so a failed click does not throw out of the
                // ribbon callback.
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), ex.Message);
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Update language.
        /// </summary>
        protected override void UpdateLanguage()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            // The caption is re-read before the base step so that step works with the text of the
            // new language.
            this.Caption = Lorvolin.CA.OutlookIntegrationCommon.Language.OILanguageController.GetInstance.Call.CallHistory;
            base.UpdateLanguage();
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }
    }
}
