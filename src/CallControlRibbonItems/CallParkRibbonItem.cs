namespace Lorvolin.CA.OutlookIntegration2010.CallControlRibbonItems
{
    using System;
    using System.Reflection;

    using Lorvolin.CA.OutlookIntegration2010.InspectorRibbonItems;
    using Lorvolin.CA.OutlookIntegration2010.InspectorRibbonTab;
    using Lorvolin.CA.OutlookIntegration2010.Properties;
    using Lorvolin.CA.OutlookIntegrationCommon.Language;
    using Lorvolin.CA.OutlookIntegrationDataContracts;
    using Lorvolin.LoggerIF;

    /// <summary>
    /// Class contains all functions for Call Control Park Ribbon item
    /// </summary>
    /// <since>2013. 10. 23</since>
    public class CallParkRibbonItem : AbstractCallControlRibbonItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CallParkRibbonItem"/> class.
        /// </summary>
        /// <param name="ribbonTab">Ribbon Tab contains current item.</param>
        public CallParkRibbonItem(AbstractInspectorRibbonTab ribbonTab)
            : base(ribbonTab, CallControlButtonType.CallPark)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());

            // This key names the feature in the user-defined personal ribbon customization screen
            // and must stay stable across languages.
            this.FeatureName = "Call.Control.Park"; // ユーザー定義の個人用リボンカスタマイズ画面用
            this.Caption = OILanguageController.GetInstance.Call.ParkCall; // ボタンのキャプション
            this.Image = Resources.callpark_png32; // ボタンに設定する画像

            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
        }

        /// <summary>
        /// Action handler, trigger when user click this button 
        /// </summary>
        public override void OnAction()
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());

            try
            {
                // With no current call info, or an empty CallId, clicking the button does nothing.
                if (null != this.currentCallControlInfo)
                {
                    // Call Parkを実行する
                    if (!string.IsNullOrEmpty(this.currentCallControlInfo.CallId))
                    {
                        // A missing inspector, manager or controller anywhere along this chain
                        // throws NullReferenceException, which is logged as a warning rather than
                        // an error.
                        this.WrappedInspector.Manager.ThisAddIn.Controller.CallManager.ParkCall(this.currentCallControlInfo.CallId);
                    }
                }
            }
            catch (NullReferenceException nullRefEx)
            {
                ErrorLog.Instance.Warning(MethodInfo.GetCurrentMethod(), nullRefEx.Message, nullRefEx);
            }
            catch (Exception ex)
            {
                ErrorLog.Instance.Error(MethodInfo.GetCurrentMethod(), ex.Message, ex);
            }

            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
        }

        /// <summary>
        /// Update button text when user changes language from Config Tool
        /// </summary>
        protected override void UpdateLanguage()
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());

            // The caption is set before the base call so the base class sees the caption in the
            // new language.
            this.Caption = OILanguageController.GetInstance.Call.ParkCall;
            base.UpdateLanguage();

            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
        }
    }
}
