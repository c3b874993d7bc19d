/*
 * Defines the ribbon button that asks the add-in's call manager to answer the call described by
 * the item's current call-control info. The constructor sets the feature name, caption and image
 * once. UpdateLanguage refreshes only the caption and then lets the base class finish the language
 * update.
 */
using Lorvolin.LoggerIF;
using Lorvolin.CA.OutlookIntegrationDataContracts;
using Lorvolin.CA.OutlookIntegration2010.InspectorRibbonTab;
using Lorvolin.CA.OutlookIntegration2010.InspectorRibbonItems;
using Lorvolin.CA.OutlookIntegrationCommon.Language;

namespace Lorvolin.CA.OutlookIntegration2010.CallControlRibbonItems
{
    public class AnswerCallRibbonItem : AbstractCallControlRibbonItem
    {
        public AnswerCallRibbonItem(AbstractInspectorRibbonTab ribbonTab)
            : base(ribbonTab, CallControlButtonType.Answer)
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            this.FeatureName = "Call.Control.Answer";
            this.Caption = OILanguageController.GetInstance.Call.AnswerCall;
            this.Image = Properties.Resources.answer_png32;
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Does nothing unless call-control info is present and its CallId is non-empty, so
        /// pressing the button with no call bound is a no-op. A NullReferenceException, such as one
        /// from a null link in the WrappedInspector-to-CallManager chain, is logged as a warning.
        /// Any other exception is logged as an error. Both kinds are swallowed, so no exception
        /// leaves this ribbon handler.
        /// </summary>
        public override void OnAction()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

            try
            {
                if (null != this.currentCallControlInfo)
                {
                    if (!string.IsNullOrEmpty(this.currentCallControlInfo.CallId))
                    {
                        this.WrappedInspector.Manager.ThisAddIn.Controller.CallManager.AnswerCall(
                            this.currentCallControlInfo.CallId);
                    }
                }
            }
            catch (System.NullReferenceException ex)
            {
                ErrorLog.Instance.Warning(System.Reflection.MethodBase.GetCurrentMethod(), ex.Message, ex);
            }
            catch (System.Exception ex)
            {
                ErrorLog.Instance.Error(System.Reflection.MethodBase.GetCurrentMethod(), ex.Message, ex);
            }

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// The caption is assigned before base.UpdateLanguage runs, so the base step already sees
        /// the text for the new language.
        /// </summary>
        protected override void UpdateLanguage()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

            this.Caption = OILanguageController.GetInstance.Call.AnswerCall;
            base.UpdateLanguage();

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }
    }
}
