/*
 * Starts and stops the Outlook add-in. Outlook first asks for the ribbon, which creates the single
 * RibbonItemsManager. Startup then builds the controller and the managers in a fixed order, gives
 * the ribbon manager the inspector and explorer managers, hooks the new-inspector and new-explorer
 * events and wraps the explorer already open. Shutdown unhooks those events and deinitializes the
 * managers in reverse order. Every manager is given this object and so shares its properties, and
 * any exception in either handler is logged and ends that handler's remaining steps.
 */
using System;
using System.Reflection;
using Lorvolin.CA.OutlookIntegration2010.AddIn;
using Lorvolin.CA.OutlookIntegration2010.Explorer;
using Lorvolin.CA.OutlookIntegration2010.Inspector;
using Lorvolin.CA.OutlookIntegration2010.Ribbon;
using Lorvolin.CA.OutlookIntegrationCommon.AddIn;
using Lorvolin.LoggerIF;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace Lorvolin.CA.OutlookIntegration2010
{
    /// <summary>
    /// The add-in's start class. Outlook asks it for the ribbon (CreateRibbonExtensibilityObject),
    /// then raises Startup, where the controller and the managers are created and joined, and
    /// Shutdown, where they are released in reverse order.
    /// </summary>
    public class ThisAddIn : Microsoft.Office.Tools.Outlook.OutlookAddInBase
    {
        private RibbonItemsManager ribbonItemsManager;
        private ExplorerManager explorerManager;
        /// <summary>
        /// Kept in fields, not locals, so the COM wrappers that carry the event subscriptions stay
        /// referenced while the add-in runs and can be unhooked at Shutdown.
        /// </summary>
        private Outlook.Inspectors inspectors;
        private Outlook.Explorers explorers;

        public ThisAddIn()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            this.Startup += new EventHandler(ThisAddIn_Startup);
            this.Shutdown += new EventHandler(ThisAddIn_Shutdown);
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        #region Public Properties

        /// <summary>
        /// Set only in Startup; stays null before it runs and when an exception ends Startup before
        /// the assignment.
        /// </summary>
        public AddInController Controller { get; private set; }

        public EmailManager EmailManager { get; private set; }

        public OutlookContactManager OutlookContactManager { get; private set; }

        public RibbonContactMenuManager RibbonContactMenuManager { get; private set; }

        public CallUiManager CallUiManager { get; private set; }

        public InspectorManager InspectorManager { get; private set; }

        public IRibbonItemsManager RibbonItemsManager
        {
            get { return ribbonItemsManager; }
        }

        #endregion

        /// <summary>
        /// Outlook asks for the ribbon before Startup; the same manager serves every window.
        /// </summary>
        protected override Microsoft.Office.Core.IRibbonExtensibility CreateRibbonExtensibilityObject()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            // The null check lets this be called more than once: Startup calls it again and gets
            // the instance already returned to Outlook, if any, so one manager serves both the
            // ribbon callbacks and the later setup.
            if (null == ribbonItemsManager)
            {
                ribbonItemsManager = new RibbonItemsManager();
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return ribbonItemsManager;
        }

        private void ThisAddIn_Startup(object sender, EventArgs e)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            try
            {
                // Makes sure ribbonItemsManager is not null for the Set and Initialize calls
                // below, even where Outlook did not ask for the ribbon first.
                CreateRibbonExtensibilityObject();

                // The controller connects to the CA server; the managers below read it.
                Controller = new AddInController(this);
                Controller.Initialize();

                EmailManager = new EmailManager(this);
                EmailManager.Initialize();

                OutlookContactManager = new OutlookContactManager(this);
                OutlookContactManager.Initialize();

                RibbonContactMenuManager = new RibbonContactMenuManager(this);

                CallUiManager = new CallUiManager(this);
                CallUiManager.Initialize();

                InspectorManager = new InspectorManager(this);
                InspectorManager.Initialize();
                explorerManager = new ExplorerManager(this);
                explorerManager.Initialize();

                // The ribbon manager gets both window managers before its own Initialize, and only
                // after they have been initialized themselves.
                ribbonItemsManager.SetInspectorManager(InspectorManager);
                ribbonItemsManager.SetExplorerManager(explorerManager);
                ribbonItemsManager.Initialize();

                inspectors = Application.Inspectors;
                // Handlers are attached only after every manager is ready, so a window opened from
                // here on reaches initialized managers.
                inspectors.NewInspector += new Outlook.InspectorsEvents_NewInspectorEventHandler(InspectorManager.OnNewInspector);
                explorers = Application.Explorers;
                explorers.NewExplorer += new Outlook.ExplorersEvents_NewExplorerEventHandler(explorerManager.OnNewExplorer);

                // The explorer open at startup is the main explorer: marked, then wrapped, so
                // ExplorerManager.Add initializes it.
                Outlook.Explorer activeExplorer = Application.ActiveExplorer();
                // ActiveExplorer gives null when Outlook runs without an explorer window; no main
                // explorer is wrapped in that case.
                if (null != activeExplorer)
                {
                    explorerManager.SetActiveMarker(activeExplorer);
                    explorerManager.Add(new WrappedExplorer(activeExplorer));
                }
            }
            catch (Exception ex)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), ex.Message, ex);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        private void ThisAddIn_Shutdown(object sender, EventArgs e)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            try
            {
                if (null != explorers)
                {
                    // A new delegate still removes the one added in Startup, because delegates
                    // compare equal by target and method.
                    explorers.NewExplorer -= new Outlook.ExplorersEvents_NewExplorerEventHandler(explorerManager.OnNewExplorer);
                    explorers = null;
                }
                if (null != inspectors)
                {
                    inspectors.NewInspector -= new Outlook.InspectorsEvents_NewInspectorEventHandler(InspectorManager.OnNewInspector);
                    inspectors = null;
                }

                // Runs in the reverse of the creation order in Startup. If Startup ended early, a
                // manager here is still null; the call on it throws, is logged, and the steps
                // after it are skipped.
                ribbonItemsManager.Deinitialize();
                explorerManager.Deinitialize();
                InspectorManager.Deinitialize();
                CallUiManager.Deinitialize();
                OutlookContactManager.Deinitialize();
                EmailManager.Deinitialize();
                Controller.Deinitialize();
            }
            catch (Exception ex)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), ex.Message, ex);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }
    }
}
