/*
 * Wraps an Outlook Explorer window, giving it a new Guid and raising Activated, BeforeClosing and
 * Closed with that Guid. The constructor calls ConnectEvents. Initialize needs Manager to be set
 * first: it records the process main window handle and registers the wrapper with the add-in's
 * ribbon items manager, and Deinitialize reverses both steps. Explorer_Close raises BeforeClosing,
 * unregisters, calls DisconnectEvents, drops the explorer reference and raises Closed, and only
 * then clears the Id. Explorer_Activate refreshes the ribbon before raising Activated.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using Lorvolin.CA.OutlookIntegration2010.Ribbon;
using Lorvolin.CA.OutlookIntegrationCommon.AddIn;
using Lorvolin.LoggerIF;
using Microsoft.Office.Interop.Outlook;

namespace Lorvolin.CA.OutlookIntegration2010.Explorer
{
    public partial class WrappedExplorer
    {
        #region Event Handlers
        public event WrappedDelegateEventHandler BeforeClosing;
        public event WrappedDelegateEventHandler Closed;
        public event WrappedDelegateEventHandler Activated;
        #endregion

        #region Member Variables

        /// <summary>
        /// Holds Guid.Empty before the constructor runs and again after Explorer_Close, so an empty
        /// Id marks a wrapper whose explorer has closed.
        /// </summary>
        private Guid id = Guid.Empty;
        private Microsoft.Office.Interop.Outlook.Explorer explorer = null;
        private ExplorerManager manager = null;
        /// <summary>
        /// Zero until Initialize runs. It can stay zero if MainWindowHandle was zero, for example
        /// while a dialog is open.
        /// </summary>
        private IntPtr handle = IntPtr.Zero;
        /// <summary>
        /// Taken from the manager in Initialize. It stays null if Manager was not set before that
        /// call, and then registration and the ribbon refresh on activation are both skipped.
        /// </summary>
        private IRibbonItemsManager ribbonItemsManager = null;
        private bool isMainExplorer = true;

        #endregion

        #region Public Properties

        public Guid Id
        {
            get { return id; }
        }

        public Microsoft.Office.Interop.Outlook.Explorer Explorer
        {
            get { return explorer; }
        }

        public ExplorerManager Manager
        {
            get { return manager; }
            set { manager = value; }
        }

        public IntPtr Handle
        {
            get { return handle; }
        }

        public bool IsMainExplorer
        {
            get { return isMainExplorer; }
            set { isMainExplorer = value; }
        }
        #endregion

        #region ctor
        public WrappedExplorer(Microsoft.Office.Interop.Outlook.Explorer explorer)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            id = System.Guid.NewGuid();
            this.explorer = explorer;
            ConnectEvents();

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }
        #endregion

        #region Initialize & Deinitialize

        public void Initialize()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            // Geting handle of the Window for main thread only
            if (IntPtr.Zero == handle)
            {
                try
                {
                    // Process.MainWindowHandle is being changed to 0, when a dialog is shown.
                    // In this case, WindowHandle may be 0.
                    handle = Process.GetCurrentProcess().MainWindowHandle;
                }
                catch (System.Exception e)
                {
                    // There are some cases(ex. Main thread is being closed before geting current process.)
                    // GetCurrentProcess() might throw "System.IndexOutOfRangeException".
                    handle = IntPtr.Zero;
                    ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), e.Message, e);
                }
            }

            // Manager must be assigned before Initialize, or the wrapper never registers with the
            // ribbon items manager.
            if (null != manager)
            {
                ribbonItemsManager = manager.ThisAddIn.RibbonItemsManager;
            }

            if (null != ribbonItemsManager)
            {
                ribbonItemsManager.AddExplorer(this);
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        public void Deinitialize()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            // Clearing the handle lets a later Initialize fetch it again.
            if (IntPtr.Zero != handle)
            {
                handle = IntPtr.Zero;
            }

            if (null != ribbonItemsManager)
            {
                ribbonItemsManager.RemoveExplorer(this);
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }
        #endregion

        #region Event Triggers

        protected void OnActivated()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            if (null != Activated)
            {
                // Subscribers receive the wrapper's Guid, not the wrapper itself, so they must
                // find the explorer by Id.
                Activated(id);
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        protected void OnBeforeClosing()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            if (null != BeforeClosing)
            {
                BeforeClosing(id);
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        protected void OnClosed()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            if (null != Closed)
            {
                Closed(id);
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        #endregion

        #region Event Handler

        private void Explorer_Close()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            // BeforeClosing is raised while the wrapper is still registered and still holds the
            // explorer. The Id is cleared only after Closed, so handlers of both events receive
            // the real Id.
            OnBeforeClosing();

            Deinitialize();

            DisconnectEvents();

            explorer = null;

            OnClosed(); // ensure unhooking

            id = Guid.Empty;

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        private void Explorer_Activate()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            if (null != ribbonItemsManager)
            {
                // Refreshes the ribbon's controls so they reflect the explorer that has just
                // become active.
                ribbonItemsManager.RibbonUI.Invalidate();
            }

            OnActivated();

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        #endregion

        /// <summary>
        /// Drops only the manager reference. The ribbonItemsManager captured in Initialize is kept.
        /// </summary>
        internal void ResetManager()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            manager = null;

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }


    }
}
