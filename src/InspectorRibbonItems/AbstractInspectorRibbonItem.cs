/*
 * Base for inspector ribbon items. It caches label, image, visibility and enablement in properties
 * that the ribbon's get callbacks return, and recomputes them in UpdateAvailability. Initialize
 * subscribes to feature-availability and language changes and then runs a first availability pass;
 * Deinitialize unsubscribes. UpdateAvailability combines the FeatureManager answers for
 * FeatureName with the subclass's CheckSupported and CheckEnabled, calls UpdateUI or DisableUI,
 * and invalidates the ribbon so the new values are picked up. UpdateAvailability and Invalidate
 * both repost themselves to the UI thread when called from another thread. The combo box callbacks
 * default to empty results for subclasses to override.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing;
using stdole;

using Lorvolin.LoggerIF;
using Lorvolin.CA.OutlookIntegrationCommon.Common;
using Lorvolin.CA.OutlookIntegrationCommon.AddIn;
using Lorvolin.CA.OutlookIntegrationCommon.Language;

using Lorvolin.CA.OutlookIntegration2010.AddIn;
using Lorvolin.CA.OutlookIntegration2010.InspectorRibbonTab;
using Lorvolin.CA.OutlookIntegration2010.Inspector;

namespace Lorvolin.CA.OutlookIntegration2010.InspectorRibbonItems
{
    /// <summary>
    /// Outlook インスペクターのリボンボタンタブのボタン抽象クラスです。
    /// </summary>
    public abstract class AbstractInspectorRibbonItem
    {
        /// <summary>
        /// 機能名を取得または設定します。
        /// </summary>
        protected string FeatureName { get; set; }

        /// <summary>
        /// リボンのボタン名を取得、設定します。
        /// </summary>
        protected string Caption { get; set; }

        /// <summary>
        /// リボンのボタンの画像を取得、設定します。
        /// </summary>
        protected Image Image { get; set; }

        /// <summary>
        /// リボンのボタンの表示可否を取得、設定します。
        /// </summary>
        protected bool RibbonButtonVisible { get; set; }

        /// <summary>
        /// リボンのボタンの有効可否を取得、設定します。
        /// </summary>
        protected bool RibbonButtonEnabled { get; set; }

        /// <summary>
        /// リボンボタンタブクラスを取得、設定します。
        /// </summary>
        protected AbstractInspectorRibbonTab RibbonTab { get; set; }

        /// <summary>
        /// WrappedInspector クラスを取得、設定します。
        /// </summary>
        protected WrappedInspector WrappedInspector { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="ribbonTab">AbstractInspectorRibbonTabオブジェクト</param>
        protected AbstractInspectorRibbonItem(AbstractInspectorRibbonTab ribbonTab)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            // A null tab leaves RibbonTab and WrappedInspector null. Later UpdateAvailability and
            // Invalidate calls then throw inside their try blocks and only log the error.
            if (null != ribbonTab)
            {
                this.RibbonTab = ribbonTab;
                // The inspector is taken from the tab once, here, and is the route to the add-in
                // controller used by every later call.
                this.WrappedInspector = ribbonTab.WrappedInspector;
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        public virtual void Initialize() 
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            // Subscriptions come first, so later feature and language changes trigger fresh
            // passes. The initial pass then sets visibility and enablement from the current state.
            this.ConnectEvents();
            this.UpdateAvailability();
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// 終了処理
        /// </summary>
        public virtual void Deinitialize() 
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            // This only unsubscribes; the cached properties keep their last values.
            this.DisconnectEvents();
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// ボタンのラベルを返す処理
        /// </summary>
        /// <returns>ボタンのラベル</returns>
        public virtual string GetLabel() 
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            // Returns the cached Caption. After a change, the ribbon shows the new text only once
            // Invalidate has run.
            return this.Caption;
        }

        /// <summary>
        /// 標準ピクチャの表現を返す処理
        /// </summary>
        /// <returns>標準ピクチャの表現</returns>
        public virtual IPictureDisp GetImage() 
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            // Converts the cached Image on every call; no converted picture is kept.
            return IPictureDispConverter.GetIPictureDispFromPicture(this.Image);
        }

        /// <summary>
        /// ボタンの表示可否を返す処理
        /// </summary>
        /// <returns>true:表示する / false:表示しない</returns>
        public virtual bool GetVisible()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            // Set by UpdateAvailability. It starts false, so the button is hidden until the first
            // pass makes it visible.
            return this.RibbonButtonVisible;
        }

        /// <summary>
        /// ボタンの有効可否を返す処理
        /// </summary>
        /// <returns>true:有効 / false:無効</returns>
        public virtual bool GetEnable()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            // Also set only by UpdateAvailability. While the button is hidden this value is not
            // recomputed and keeps its last setting.
            return this.RibbonButtonEnabled;
        }

        /// <summary>
        /// ボタンを押した時の処理
        /// </summary>
        public virtual void OnAction()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// コンボボックスの編集部に表示するテキストを返す処理
        /// </summary>
        /// <returns>コンボボックスの編集部へ表示する文字列</returns>
        public virtual string GetContent()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return string.Empty;
        }

        /// <summary>
        /// コンボボックスのテキストが変更した時の処理を記述する処理
        /// </summary>
        /// <param name="text">編集されたテキスト</param>
        public virtual void OnChange(string text)
        { 
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// コンボボックスの可変項目用ドロップダウンアイテム数を返す処理
        /// </summary>
        /// <returns>ドロップダウンアイテム数</returns>
        public virtual int GetComboBoxItemCount()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            // These defaults suit items without a combo box; subclasses override the ones they
            // use.
            return 0;
        }

        /// <summary>
        /// コンボボックスの可変項目用ドロップダウンアイテムラベルを返す処理
        /// </summary>
        /// <param name="index">ドロップダウンアイテム番号</param>
        /// <returns>ドロップダウンアイテムラベル</returns>
        public virtual string GetComboBoxItemLabel(int index)
        { 
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return string.Empty;
        }

        /// <summary>
        /// コンボボックスの編集部表示文字列を返す処理
        /// </summary>
        /// <returns>文字列</returns>
        public virtual string GetComboBoxText()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return string.Empty;
        }

	    #region 利用可否判定
        /// <summary>
        /// ボタンの表示可否、有効可否を更新する処理
        /// </summary>
        protected virtual void UpdateAvailability()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            try
            {
                // Off the UI thread, the whole pass is queued there with BeginInvoke and this call
                // returns at once. Callers therefore cannot rely on the properties being updated
                // when it returns.
                if (this.WrappedInspector.Manager.ThisAddIn.Controller.UIThreadAccessor.InvokeRequired)
                {
                    this.WrappedInspector.Manager.ThisAddIn.Controller.UIThreadAccessor.BeginInvoke(new MethodInvoker(() =>
                    {
                        UpdateAvailability();
                    }));
                    return;
                }
                // Visibility needs both the feature switch for FeatureName and the subclass
                // answer. CheckSupported is skipped when the feature is off.
                this.RibbonButtonVisible = FeatureManager.CheckSupported(this.FeatureName);
                if (this.RibbonButtonVisible)
                {
                    this.RibbonButtonVisible = CheckSupported();
                }
                // Enablement is evaluated only for a visible button. For a hidden one,
                // RibbonButtonEnabled, UpdateUI and DisableUI are all left alone.
                if (this.RibbonButtonVisible)
                {
                    // Example: with the feature supported, CheckSupported true, the feature
                    // enabled and CheckEnabled false, the result is visible true and enabled
                    // false, and DisableUI runs.
                    this.RibbonButtonEnabled = FeatureManager.CheckEnabled(this.FeatureName);
                    if (this.RibbonButtonEnabled)
                    {
                        this.RibbonButtonEnabled = CheckEnabled();
                    }
                    if (this.RibbonButtonEnabled)
                    {
                        UpdateUI();
                    }
                    else
                    {
                        DisableUI();
                    }
                }
                // The ribbon is invalidated in every case, including for a hidden button, so the
                // new values are read again.
                Invalidate();
            }
            catch (Exception fail)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), fail.Message, fail);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// ボタンの有効可否を判定する処理
        /// </summary>
        /// <returns>true:有効 / false:無効</returns>
        protected virtual bool CheckEnabled() 
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            // The default checks accept everything, leaving the decision to FeatureManager unless
            // a subclass overrides them.
            return true;
        }

        /// <summary>
        /// ボタンの利用可否を判定する処理
        /// </summary>
        /// <returns>true:対応 / false:非対応</returns>
        protected virtual bool CheckSupported()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return true;
        }

        /// <summary>
        /// ボタンのUIの更新処理
        /// </summary>
        protected virtual void UpdateUI()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// ボタンのUIの無効化処理
        /// </summary>
        protected virtual void DisableUI()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }
	    #endregion

	    #region 自動翻訳対応
        /// <summary>
        /// リボンのタブのUI表示言語を更新制御メソッド
        /// </summary>
        protected virtual void UpdateLanguage()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            // This only invalidates. Subclasses refresh their Caption first and then call this.
            Invalidate();
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }
	    #endregion

        #region イベント登録/解除
        /// <summary>
        /// イベント登録
        /// </summary>
        protected virtual void ConnectEvents()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            // UpdateAvailability is the handler itself, so a feature change reruns the whole pass,
            // including the UI-thread hop.
            FeatureManager.AvailabilityUpdated += new AvailabilityEventHandler(UpdateAvailability);
            // Both events are reached through type names, so they are static. Without the matching
            // removal in DisconnectEvents, the item stays referenced and keeps reacting.
            OILanguageManager.LanguageChanged += new OILanguageManager.LanguageChangeEventHandler(UpdateLanguage);
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// イベント解除
        /// </summary>
        protected virtual void DisconnectEvents()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            // Removed in the reverse order of ConnectEvents. A new delegate still matches because
            // delegates compare by target and method.
            OILanguageManager.LanguageChanged -= new OILanguageManager.LanguageChangeEventHandler(UpdateLanguage);
            FeatureManager.AvailabilityUpdated -= new AvailabilityEventHandler(UpdateAvailability);
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }
        #endregion

        #region MyHelper Function
        /// <summary>
        /// Invalidate
        /// </summary>
        protected void Invalidate()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            try
            {
                // Queued to the UI thread like UpdateAvailability. Callers such as the transfer
                // item's timer handler reach this from a thread-pool thread.
                if (this.WrappedInspector.Manager.ThisAddIn.Controller.UIThreadAccessor.InvokeRequired)
                {
                    this.WrappedInspector.Manager.ThisAddIn.Controller.UIThreadAccessor.BeginInvoke(new MethodInvoker(() =>
                    {
                        Invalidate();
                    }));
                    return;
                }
                // Before the tab has a ribbon object there is nothing to invalidate, and the call
                // does nothing.
                if ((null != this.RibbonTab) && (null != this.RibbonTab.Ribbon))
                {
                    this.RibbonTab.Ribbon.Invalidate();
                }
            }
            catch (Exception fail)
            {
                // Errors are logged, not rethrown, so a failed redraw never reaches callers such
                // as event handlers or the timer.
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), fail.Message, fail);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }
        #endregion
    }
}
