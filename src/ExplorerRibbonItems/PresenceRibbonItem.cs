/*
 * Toggle ribbon button that shows and hides a presence task pane through a
 * PresenceCustomTaskPaneManager. The private isShown flag drives the label, the pressed state, and
 * whether Hide does anything. Initialize creates the pane manager before the base class subscribes
 * to events, and the event hookups depend on that manager existing. When the pane is moved, its
 * position, size and orientation are written to the settings manager, and that saved orientation
 * is read back the next time the pane is shown. Every availability update closes an open pane
 * before visibility and enabled state are recomputed.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using Lorvolin.LoggerIF;
using Lorvolin.CA.OutlookIntegration2010.AddIn;
using Lorvolin.CA.OutlookIntegration2010.ExplorerRibbonsTab;
using Lorvolin.CA.OutlookIntegration2010.Features.Presence;
using Lorvolin.CA.OutlookIntegrationCommon.AddIn;
using Lorvolin.CA.OutlookIntegrationCommon.Language;
using Lorvolin.CA.OutlookIntegrationCommon.PresencePanel;
using Microsoft.Office.Core;
using Lorvolin.CA.OutlookIntegration2010.Properties;

namespace Lorvolin.CA.OutlookIntegration2010.ExplorerRibbonItems
{
    /// <summary>
    /// This class represents the Presence Ribbon Item which is placed on the Explorer's Ribbon
    /// </summary>
    public class PresenceRibbonItem : AbstractExplorerRibbonItem, IDisposable
    {
        /// <summary>
        /// Show Presence Pane when true, hide when false
        /// </summary>
        private bool isShown;

        /// <summary>
        /// Custom Pane and event manager for the presence pane
        /// </summary>
        private PresenceCustomTaskPaneManager presenceCustomTaskPaneManager;

        /// <summary>
        /// Constructor
        /// </summary>
        public PresenceRibbonItem(AbstractExplorerRibbonTab ribbonTab) : base(ribbonTab)
        {
            // No Caption is set because GetLabel is overridden and picks its text from isShown.
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            FeatureName = "Presence.Panel";
            Image = Resources.presence_png32;

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Initialization of the Presence ribbon item
        /// </summary>
        public override void Initialize()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            // The manager is created only once, so a repeated Initialize reuses it. It must exist
            // before base.Initialize, which calls ConnectEvents, and that method subscribes to the
            // manager's events.
            if (presenceCustomTaskPaneManager == null)
            {
                presenceCustomTaskPaneManager = new PresenceCustomTaskPaneManager(WrappedExplorer);
            }

            // Initialization of the base class
            base.Initialize();

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Deinitialization of the Presence ribbon item
        /// </summary>
        public override void Deinitialize()
        {
            // The pane is hidden while isShown still tracks it, then the manager is deinitialized,
            // then the base class unsubscribes. This relies on Initialize having created the
            // manager.
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            // Hide presence
            Hide();

            // Deinit
            presenceCustomTaskPaneManager.Deinitialize();

            // Deinitialization of the base class
            base.Deinitialize();

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Event to retrieve the label of the Presence Ribbon Item
        /// </summary>
        public override string GetLabel()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            // While the pane is shown the label offers to hide it, and otherwise it offers to show
            // it.
            if (isShown)
            {
                DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
                return OILanguageController.GetInstance.Presence.HidePresencePanel;
            }
            else
            {
                DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
                return OILanguageController.GetInstance.Presence.ShowPresencePanel;
            }
        }

        /// <summary>
        /// Event to process the Presence Ribbon Item when it is toggle pressed 
        /// </summary>
        public override void OnToggleAction()
        {
            // If the pane is shown, Hide closes it and clears isShown. Otherwise the control is
            // prepared, the pane is shown with the saved orientation, and isShown is set.
            // ShowPresencePanel logs and swallows its own errors, so isShown becomes true here in
            // either case.
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            if (isShown)
            {
                Hide();
            }
            else
            {
                // Show Presence
                ShowPresencePanel();
                
                // Show pane with the saved orientation
                string orientation = WrappedExplorer.Manager.ThisAddIn.Controller.SettingsManager.GetData("Orientation");
                // This value comes from the "Orientation" setting that
                // PanelMgrPanelOrientationUpdated writes whenever the pane is moved.
                presenceCustomTaskPaneManager.ShowPresencePaneControl(orientation);

                // Show in Presence in Menu
                isShown = true;
            }

            // Update ribbon
            Invalidate();
            
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Event to retrieve the Presence Ribbon Item when pressed
        /// </summary>
        public override bool GetPressed()
        {
            // The pressed state mirrors isShown, so the toggle button's look matches whether the
            // pane is open.
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            if (isShown)
            {
                DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
                return true;
            }
            else
            {
                DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
                return false;
            }
        }

        #region Protected - Event Handling

        /// <summary>
        /// Connect events
        /// </summary>
        protected override void ConnectEvents()
        {
            // Base subscriptions come first. All hookups share one try block, so if one throws,
            // the later ones are skipped and the error is only logged.
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            try
            {
                // Base
                base.ConnectEvents();

                // User Data
                WrappedExplorer.BeforeClosing += WrappedExplorerBeforeClosing;

                // Presence Panel Moved/Closed
                presenceCustomTaskPaneManager.PanelOrientationUpdated += PanelMgrPanelOrientationUpdated;
                presenceCustomTaskPaneManager.PanelOrientationClosed += PanelMgrPanelOrientationClosed;
            }
            catch (Exception e)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), e.Message, e);
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Disconnect events
        /// </summary>
        protected override void DisconnectEvents()
        {
            // This mirrors ConnectEvents in the same order, with the same single try block.
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            try
            {
                // Base
                base.DisconnectEvents();

                // User Data
                WrappedExplorer.BeforeClosing -= WrappedExplorerBeforeClosing;

                // Presence Panel Moved/Closed
                presenceCustomTaskPaneManager.PanelOrientationUpdated -= PanelMgrPanelOrientationUpdated;
                presenceCustomTaskPaneManager.PanelOrientationClosed -= PanelMgrPanelOrientationClosed;
            }
            catch (Exception e)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), e.Message, e);
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Update States for the Presence Ribbon Item
        /// </summary>
        protected override void UpdateAvailability()
        {
            // For example, if FeatureManager raises AvailabilityUpdated off the UI thread, Hide
            // runs first on that thread and clears isShown. The base then re-queues
            // UpdateAvailability on the UI thread, and that call reaches this override again with
            // isShown already false.
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            if (isShown)
            {
                Hide();
            }

            // Update base
            base.UpdateAvailability();

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Panel is closed
        /// </summary>
        /// <param name="sender">CustomTaskPane</param>
        private void PanelMgrPanelOrientationClosed(object sender)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            
            // The sender's Visible value is copied into isShown. A null sender, or one that is not
            // a CustomTaskPane, leaves isShown as it was.
            if ((sender != null) && (sender is Microsoft.Office.Tools.CustomTaskPane))
            {
                isShown = (sender as Microsoft.Office.Tools.CustomTaskPane).Visible;
            }
            
            if (isShown == false)
            {
                Hide();
            }

            // The invalidation makes the ribbon re-query GetLabel and GetPressed after the pane's
            // state changes.
            Invalidate();

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Panel is moved
        /// </summary>
        /// <param name="sender">CustomTaskPane</param>
        /// <param name="orientation">Orientation of Panel</param>
        private void PanelMgrPanelOrientationUpdated(object sender, string orientation)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            
            // ScreenData is filled in by ShowPresencePanel. If it is null, nothing is written,
            // including the new orientation.
            PanelScreenData screenData = presenceCustomTaskPaneManager.ScreenData;
            if (screenData != null)
            {
                WrappedExplorer.Manager.ThisAddIn.Controller.SettingsManager.SetData("PresenceXPos", screenData.XPos.ToString());
                WrappedExplorer.Manager.ThisAddIn.Controller.SettingsManager.SetData("PresenceYPos", screenData.YPos.ToString());
                WrappedExplorer.Manager.ThisAddIn.Controller.SettingsManager.SetData("PresenceWidth", screenData.Width.ToString());
                WrappedExplorer.Manager.ThisAddIn.Controller.SettingsManager.SetData("PresenceHeight", screenData.Height.ToString());
                WrappedExplorer.Manager.ThisAddIn.Controller.SettingsManager.SetData("Orientation", orientation);
                // The five values are only stored by SetData, and Save then persists them all at
                // once.
                WrappedExplorer.Manager.ThisAddIn.Controller.SettingsManager.Save();
            }
            
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Explorer is being closed, hide Presence Panel
        /// </summary>
        /// <param name="id">Guid</param>
        private void WrappedExplorerBeforeClosing(Guid id)
        {
            // HidePresence is called directly rather than through Hide, so the pane is hidden but
            // isShown is left unchanged.
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            HidePresence();

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        #endregion

        #region Private - Presence Display

        /// <summary>
        /// Hide Presence/Panels
        /// </summary>
        private void Hide()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            // Hide presence
            if (isShown)
            {
                try
                {
                    HidePresence();

                    isShown = false;
                }
                catch (Exception e)
                {
                    ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), e.Message, e);
                }
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Show Presence Panel
        /// </summary>
        private void ShowPresencePanel()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            // The pane is only prepared while it is not already shown. The "PresenceView" setting
            // selects the view the control starts with.
            if (isShown == false)
            {
                try
                {
                    string orientation = WrappedExplorer.Manager.ThisAddIn.Controller.SettingsManager.GetData("Orientation");
                    string startupView = WrappedExplorer.Manager.ThisAddIn.Controller.SettingsManager.GetData("PresenceView");

                    presenceCustomTaskPaneManager.InitializeUserControl(startupView);

                    // Application.DoEvents processes queued window messages before the panel's
                    // screen data is read.
                    Application.DoEvents();
                    // The measured data is stored on the manager, and
                    // PanelMgrPanelOrientationUpdated later reads it back and writes it to
                    // settings.
                    PanelScreenData screenData = presenceCustomTaskPaneManager.GetPanelScreenData();
                    // Save the info in the presence CTP controller object:
                    presenceCustomTaskPaneManager.ScreenData = screenData;

                    // The same saved orientation is also passed to ShowPresencePaneControl by
                    // OnToggleAction right after this method returns.
                    presenceCustomTaskPaneManager.DockOrientation = orientation;
                }
                catch (Exception e)
                {
                    ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), e.Message, e);
                }
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Hide Presence Panel
        /// </summary>
        private void HidePresence()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            // This calls the manager with no isShown check, so callers decide whether the flag
            // must change.
            presenceCustomTaskPaneManager.HideControl();

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        #endregion

        #region Dispose Pattern

        /// <summary>
        /// Dispose Pattern
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // The pane manager created in Initialize is disposed only on the explicit Dispose
            // path, where disposing is true.
            if (disposing)
            {
                // Cleanup
                presenceCustomTaskPaneManager.Dispose();
            }
        }

        /// <summary>
        /// dispose
        /// </summary>
        public void Dispose()
        {
            // Cleanup
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
