/*
 * Wraps one Outlook inspector window and ties it to the add-in's ribbon items manager and call
 * screen. The constructor gives the wrapper a fresh id, stores the inspector and window type, and
 * then calls ConnectEvents. InspectorActivate runs Initialize and then raises Activated.
 * Initialize registers the wrapper with the ribbon items manager, which it reaches through
 * Manager, so Manager must be set before activation or nothing is registered. Inspector_Close
 * undoes registration, disconnects events, releases the COM inspector and raises Closed with the
 * id before clearing it.
 */
namespace Lorvolin.CA.OutlookIntegration2010.Inspector
{
    using System;

    using System.Reflection;
    using System.Runtime.InteropServices;
    using Lorvolin.CA.OutlookIntegration2010.Explorer;
    using Lorvolin.CA.OutlookIntegration2010.Ribbon;
    using Lorvolin.CA.OutlookIntegrationCommon.AddIn;
    using Lorvolin.CA.OutlookIntegrationCommon.Call;
    using Lorvolin.CA.OutlookIntegrationCommon.Language;
    using Lorvolin.CA.OutlookIntegrationDataContracts;
    using Lorvolin.LoggerIF;

    using Outlook = Microsoft.Office.Interop.Outlook;

    /// <summary>
    /// インスペクタを保持するラップクラス
    /// </summary>
    public partial class WrappedInspector
    {
        /// <summary>
        /// attached inspector instance.
        /// </summary>
        private global::Microsoft.Office.Interop.Outlook.Inspector inspector;

        /// <summary>
        /// attached inspector manager instance.
        /// </summary>
        private InspectorManager manager;
        /// <summary>
        /// Cached by Initialize from the add-in and later used by Deinitialize, so removal still
        /// works after ResetManager has cleared the manager; it stays null if Initialize never ran
        /// with a manager.
        /// </summary>
        private IRibbonItemsManager ribbonItemsManager;

        /// <summary>
        /// 起動する画面の種類
        /// </summary>
        private WindowType? windowType;

        /// <summary>
        /// Holds Guid.Empty before the constructor assigns it and again after Inspector_Close, so a
        /// closed wrapper reports an empty id.
        /// </summary>
        private Guid id = Guid.Empty;

        /// <summary>
        /// Initializes a new instance of the WrappedInspector class.
        /// </summary>
        /// <param name="inspector">attached inspector instance.</param>
        /// <param name="windowType">起動する画面の種類</param>
        public WrappedInspector(global::Microsoft.Office.Interop.Outlook.Inspector inspector, WindowType? windowType)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());

            // ConnectEvents is called last, after every field it might rely on has been assigned.
            this.id = Guid.NewGuid();
            this.inspector = inspector;
            this.windowType = windowType;
            this.ConnectEvents();

            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
        }

        /// <summary>
        /// Closedイベントハンドラ
        /// </summary>
        public event WrappedDelegateEventHandler Closed;

        /// <summary>
        /// Activatedイベントハンドラ
        /// </summary>
        public event WrappedDelegateEventHandler Activated;

        /// <summary>
        /// Activate Call Control Request
        /// </summary>
        public event CallControlDelegateEventHandler ActivateCallControlRequest;

        /// <summary>
        /// Returns Guid.Empty once the inspector has closed.
        /// </summary>
        public Guid Id
        {
            get
            {
                return this.id;
            }
        }

        /// <summary>
        /// Becomes null after Inspector_Close has released the COM object.
        /// </summary>
        public global::Microsoft.Office.Interop.Outlook.Inspector Inspector
        {
            get
            {
                return this.inspector;
            }
        }

        /// <summary>
        /// While this is null, Initialize registers nothing; ResetManager sets it back to null.
        /// </summary>
        public InspectorManager Manager
        {
            get
            {
                return this.manager;
            }

            set
            {
                this.manager = value;
            }
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        public void Initialize()
        {
            // メソッドの開始をログに出力
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());

            try
            {
                // Without a manager, the cached ribbon items manager keeps whatever value it
                // already had.
                if (null != this.manager)
                {
                    this.ribbonItemsManager = this.manager.ThisAddIn.RibbonItemsManager;
                    if (null != this.ribbonItemsManager)
                    {
                        // Only a true result from AddInspector leads on to the call screen step;
                        // on false, nothing further is done.
                        if (this.ribbonItemsManager.AddInspector(this))
                        {
                            // add success

                            // 起動画面の種類によって、架電画面を開く
                            // ※ Inspector側で１回だけapplyしないと、10が起動画面の場合に
                            //    個人用Ribbonを開こうとした際に20も開いてしまう等
                            //    動作がおかしくなるので、１回だけの実行に限定しています。
                            if (this.windowType == WindowType.Contact)
                            {
                                // The call screen is opened only when the window type is Contact and
                                // registration has just succeeded, keeping this a one-time step
                                // per inspector.
                                this.manager.ThisAddIn.CallUiManager.ActivateCallUi(this.inspector);
                            }
                        }
                    }
                }
            }
            catch (NullReferenceException nullRefEx)
            {
                // A null reference here is logged as a warning and any other exception as an
                // error, so Initialize never throws to its caller.
                ErrorLog.Instance.Warning(MethodInfo.GetCurrentMethod(), nullRefEx.Message, nullRefEx);
            }
            catch (Exception ex)
            {
                ErrorLog.Instance.Error(MethodInfo.GetCurrentMethod(), ex.Message, ex);
            }

            // メソッドの修了をログに出力
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
        }

        /// <summary>
        /// Uses the cached ribbon items manager rather than reading it again through Manager, which
        /// may already be null at this point.
        /// </summary>
        public void Deinitialize()
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());

            try
            {
                if (null != this.ribbonItemsManager)
                {
                    this.ribbonItemsManager.RemoveInspector(this);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.Instance.Error(MethodInfo.GetCurrentMethod(), ex.Message, ex);
            }

            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
        }

        /// <summary>
        /// Handlers run synchronously on the caller's thread; with no subscribers nothing happens,
        /// and unlike OnClosed and OnActivated, handler exceptions are not caught here.
        /// </summary>
        public void ActivateCallControl(CallControlInfo callControlItem)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());

            // Fire event for Ribbon Call Control Button item
            if (this.ActivateCallControlRequest != null)
            {
                this.ActivateCallControlRequest(callControlItem);
            }

            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
        }

        /// <summary>
        /// Only the manager reference is cleared; the cached ribbon items manager and the inspector
        /// are left in place.
        /// </summary>
        internal void ResetManager()
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());

            this.manager = null;

            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
        }

        /// <summary>
        /// Closedイベントハンドラ呼出し
        /// </summary>
        protected void OnClosed()
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());

            if (null != this.Closed)
            {
                try
                {
                    // Subscribers receive the id, which is still valid because Inspector_Close
                    // clears it only after this call.
                    this.Closed(this.id);
                }
                catch (Exception ex)
                {
                    // eventの実行を握りつぶす
                    ErrorLog.Instance.Error(MethodInfo.GetCurrentMethod(), ex.Message, ex);
                }
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
        }

        /// <summary>
        /// Inspectorが閉じたイベント
        /// </summary>
        private void Inspector_Close()
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            try
            {
                // Deregistration runs before the inspector is released, so the ribbon items
                // manager still sees a live wrapper while removing it.
                this.Deinitialize();

                this.DisconnectEvents();
                // Releases this wrapper's runtime callable wrapper reference; the field is then
                // set to null so no later code uses the released object.
                Marshal.ReleaseComObject(this.inspector);
                this.inspector = null;

                // イベントハンドラ呼び出し
                this.OnClosed();

                // Cleared last so Closed handlers still see the real id.
                this.id = Guid.Empty;
            }
            catch (Exception ex)
            {
                // A failure in any earlier step skips the steps after it; for example, if
                // releasing the COM object throws, Closed is not raised and the id is not cleared.
                ErrorLog.Instance.Error(MethodInfo.GetCurrentMethod(), ex.Message, ex);
            }

            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
        }

        /// <summary>
        /// Activatedイベントハンドラ呼出し
        /// </summary>
        protected void OnActivated()
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());

            if (null != this.Activated)
            {
                try
                {
                    this.Activated(this.id);
                }
                catch (Exception ex)
                {
                    // eventの実行を握りつぶす
                    ErrorLog.Instance.Error(MethodInfo.GetCurrentMethod(), ex.Message, ex);
                }
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
        }

        /// <summary>
        /// Inspectorがアクティブにった時に発生するイベント
        /// </summary>
        private void InspectorActivate()
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());

            // Runs on every activation, so whether the contact call screen opens again depends on
            // whether AddInspector reports success again.
            this.Initialize();

            // イベントハンドラを呼び出す
            this.OnActivated();

            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
        }
    }
}
