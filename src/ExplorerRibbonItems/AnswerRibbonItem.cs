/*
 * An explorer ribbon button that answers a call. The constructor sets the button's image, a
 * localized caption and a feature name. OnAction asks the add-in controller's call manager to
 * answer, reaching it through the explorer wrapper's manager. UpdateLanguage re-reads the caption
 * from the language controller before running the base class's update.
 */
using System.Reflection;

using Outlook = Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Core;

using Lorvolin.CA.OutlookIntegration2010.ExplorerRibbonsTab;

using Lorvolin.CA.OutlookIntegrationCommon.Language;

using Lorvolin.LoggerIF;

namespace Lorvolin.CA.OutlookIntegration2010.ExplorerRibbonItems
{
    /// <summary>
    /// 応答ボタンクラス
    /// </summary>
    public class AnswerRibbonItem : AbstractExplorerRibbonItem
    {
        /// <summary>
        /// 応答ボタンクラス　コンストラクタ
        /// </summary>
        /// <param name="ribbonTab">エクスプローラタブのリボンタブクラス</param>
        public AnswerRibbonItem(AbstractExplorerRibbonTab ribbonTab) : base(ribbonTab)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            // 応答ボタン画像指定
            this.Image = global::Lorvolin.CA.OutlookIntegration2010.Properties.Resources.answer_png32;

            // 応答ボタンラベル指定
            this.Caption = OILanguageController.GetInstance.Call.AnswerCall;

            // The feature name is set here along with the image and caption, and the value is kept
            // exactly as written.
            this.FeatureName = "Call.Outgoing";

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// ボタン動作処理
        /// </summary>
        /// <param name="control">IRibbonControl</param>
        public override void OnAction(IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            try {
                // AnswerCall receives an empty string as its argument. Any exception it throws is
                // caught and logged with its message, and is not rethrown out of the ribbon
                // callback.
                WrappedExplorer.Manager.ThisAddIn.Controller.CallManager.AnswerCall(string.Empty);
            } catch (System.Exception ex) {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), ex.Message, ex);
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// ラベル更新
        /// </summary>
        protected override void UpdateLanguage()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            // 応答ボタンラベル指定
            this.Caption = OILanguageController.GetInstance.Call.AnswerCall;

            // The caption is assigned first, so the base update runs after the new localized text
            // is already in place.
            base.UpdateLanguage();

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }
    }
}
