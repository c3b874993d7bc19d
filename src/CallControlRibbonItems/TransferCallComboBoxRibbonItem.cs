/*
 * Drives the call-transfer combo box on an inspector ribbon. Its dropdown lists the transfer
 * numbers from the settings manager in reverse of their stored order, and entering text transfers
 * the current call to that number. The constructor loads the list, Initialize adds the settings
 * and timer subscriptions on top of the base events, and Deinitialize removes them. OnChange saves
 * the number, sends the transfer and starts a shared five-second timer; the timer's handler blanks
 * the edit text and invalidates the ribbon. Showing and enabling the item come from the
 * call-control base class, keyed on the Transfer button type.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Timers;

using Lorvolin.LoggerIF;
using Lorvolin.CA.OutlookIntegrationCommon.AddIn;
using Lorvolin.CA.OutlookIntegrationCommon.Language;
using Lorvolin.CA.OutlookIntegrationDataContracts;

using Lorvolin.CA.OutlookIntegration2010.InspectorRibbonItems;
using Lorvolin.CA.OutlookIntegration2010.InspectorRibbonTab;

namespace Lorvolin.CA.OutlookIntegration2010.CallControlRibbonItems
{
    /// <summary>
    /// 転送用コンボボックスリボンボタンを制御します。
    /// </summary>
    public class TransferCallComboBoxRibbonItem : AbstractCallControlRibbonItem
    {
        /// <summary>
        /// 転送用電話番号を保持
        /// </summary>
        private List<string> transferNumberList;

        /// <summary>
        /// テキストボックスに表示する文字列を保持
        /// </summary>
        private string comboBoxText;

        /// <summary>
        /// 転送用電話番号クリア用タイマを保持
        /// </summary>
        private static Timer timerTransferClear = new Timer(5 * 1000);

        /// <summary>
        /// コンストーラ
        /// </summary>
        /// <param name="ribbonTab">AbstractInspectorRibbonTab</param>
        public TransferCallComboBoxRibbonItem(AbstractInspectorRibbonTab ribbonTab) 
            : base(ribbonTab, CallControlButtonType.Transfer)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            // The feature name is the key that UpdateAvailability passes to FeatureManager, so it
            // must be set before Initialize runs.
            this.FeatureName = "Call.Control.Transfer";
            this.Caption = OILanguageController.GetInstance.Call.TransferCall;
            this.comboBoxText = string.Empty;
            this.transferNumberList = new List<string>(this.WrappedInspector.Manager.ThisAddIn.Controller.SettingsManager.GetTransferNumbers());
            // Reversing the copied list reverses the display order; for stored numbers A, B, C the
            // dropdown shows C, B, A.
            this.transferNumberList.Reverse();
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        #region イベント登録/解除
        /// <summary>
        /// 初期化処理
        /// </summary>
        public override void Initialize() 
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            base.Initialize();
            // This runs after base.Initialize, so the base events and the first availability pass
            // are already in place. TransferNumbersUpdated is reached through the type name, so it
            // is a static event; Deinitialize must remove this handler or the item stays
            // referenced and keeps receiving updates.
            SettingsManager.TransferNumbersUpdated += new SettingsManager.UpdateTransferNumbersEventHandler(UpdateTransferNumberList);
            // The timer is static, so every initialized transfer item adds its handler to the same
            // timer. One Start from any item clears the edit text of all of them after 5000 ms.
            TransferCallComboBoxRibbonItem.timerTransferClear.Elapsed += new ElapsedEventHandler(this.TimerTransferClearElapsed);
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// 終了処理
        /// </summary>
        public override void Deinitialize() 
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            base.Deinitialize();
            // Removing with a new delegate works because delegates compare equal by target and
            // method.
            SettingsManager.TransferNumbersUpdated -= new SettingsManager.UpdateTransferNumbersEventHandler(UpdateTransferNumberList);
            TransferCallComboBoxRibbonItem.timerTransferClear.Elapsed -= new ElapsedEventHandler(this.TimerTransferClearElapsed);
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }
        #endregion

        #region コンボボックスアイテム用メソッド
        /// <summary>
        /// コンボボックスの可変項目用ドロップダウンアイテム数を返す処理
        /// </summary>
        /// <returns>コンボボックスの可変項目用ドロップダウンアイテム数</returns>
        public override int GetComboBoxItemCount() 
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            // A null list reports zero items, so the ribbon shows an empty dropdown.
            if (this.transferNumberList != null)
            {
                DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
                return this.transferNumberList.Count;
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return 0;
        }

        /// <summary>
        /// コンボボックスの可変項目用ドロップダウンアイテムラベルを返す処理
        /// </summary>
        /// <param name="index">可変項目用ドロップダウンアイテムのインデックス</param>
        /// <returns>ドロップダウンアイテムラベル</returns>
        public override string GetComboBoxItemLabel(int index)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            // An index at or past the end yields an empty label. This can happen if
            // UpdateTransferNumberList replaces the list with a shorter one between the ribbon's
            // count and label queries.
            if (this.transferNumberList != null && index < this.transferNumberList.Count)
            {
                DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
                return this.transferNumberList[index];
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return string.Empty;
        }

        /// <summary>
        /// コンボボックスの編集部表示文字列を返す処理 
        /// </summary>
        /// <returns>文字列</returns>
        public override string GetComboBoxText()    
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            // Holds the last accepted destination until the clear timer blanks it; it starts as an
            // empty string.
            return this.comboBoxText;
        }

        /// <summary>
        /// コンボボックスのテキストが変更した時の処理を記述する処理
        /// </summary>
        /// <param name="text">編集されたテキスト</param>
        public override void OnChange(string text)
        { 
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            try
            {
                // Appending an empty string turns a null text into an empty one, so Trim cannot
                // throw. For example, "  0312 " becomes "0312", while "   " becomes empty and is
                // ignored.
                string destination = ((text + string.Empty).Trim());
                // Nothing happens without an active call that has a call id, or with a blank
                // destination; the displayed text stays as it was in that case.
                if (this.currentCallControlInfo != null && !string.IsNullOrEmpty(this.currentCallControlInfo.CallId) 
                    && !string.IsNullOrEmpty(destination))
                {
                    this.comboBoxText = destination;
                    // The number is saved before the transfer is sent. If saving throws, the catch
                    // below skips both the transfer and the timer, leaving the typed number shown.
                    this.WrappedInspector.Manager.ThisAddIn.Controller.SettingsManager.UpdateTransferNumber(destination);
                    this.WrappedInspector.Manager.ThisAddIn.Controller.CallManager.TransferCall(this.currentCallControlInfo.CallId, destination);
                    // Starts the countdown after which TimerTransferClearElapsed empties the edit
                    // text of every subscribed item.
                    timerTransferClear.Start();
                }
            }
            catch (Exception fail)
            {
                // Failures are only logged; the combo box keeps whatever text was set before the
                // failure.
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), fail.Message, fail);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }
        #endregion

	    #region 自動翻訳対応
        /// <summary>
        /// リボンのタブのUI表示言語を更新制御メソッド
        /// </summary>
        protected override void UpdateLanguage()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            // Caption is reread from the language controller before the base invalidates, so the
            // redraw shows the new language.
            this.Caption = OILanguageController.GetInstance.Call.TransferCall;
            base.UpdateLanguage();
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }
	    #endregion

        #region Private Function
        private void TimerTransferClearElapsed(object sender, ElapsedEventArgs e)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            // The timer is stopped first because a System.Timers.Timer repeats by default. Elapsed
            // is raised on a thread-pool thread, so Invalidate's own hop to the UI thread is what
            // makes the redraw happen there.
            timerTransferClear.Stop();
            comboBoxText = string.Empty;
            Invalidate();
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        private void UpdateTransferNumberList(List<string> transferNumbers)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            // A null update is ignored and the current dropdown list stays.
            if (transferNumbers != null)
            {
                // The list is copied and reversed the same way as in the constructor, so the
                // dropdown order stays consistent after each settings change.
                this.transferNumberList = new List<string>(transferNumbers);
                this.transferNumberList.Reverse();
                Invalidate();
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }
        #endregion
    }
}
