using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Lorvolin.CA.OutlookIntegration2010.Explorer;
using Lorvolin.CA.OutlookIntegrationCommon.Language;
using Lorvolin.CA.OutlookIntegrationCommon.PresencePanel;
using Lorvolin.LoggerIF;
using Microsoft.Office.Core;
using Microsoft.Office.Tools;

namespace Lorvolin.CA.OutlookIntegration2010.Features.Presence
{
    /// <summary>
    /// Raised when the presence pane was moved, resized or docked elsewhere
    /// </summary>
    /// <param name="sender">CustomTaskPane</param>
    /// <param name="orientation">"Left", "Right", "Top", "Bottom" or "Floating"</param>
    public delegate void PanelOrientationUpdatedEventHandler(object sender, string orientation);

    /// <summary>
    /// Raised when the presence pane was closed
    /// </summary>
    /// <param name="sender">CustomTaskPane</param>
    public delegate void PanelOrientationClosedEventHandler(object sender);

    /// <summary>
    /// Hosts the presence panel in a custom task pane of an explorer window and reports the pane's
    /// moves and closing.
    /// </summary>
    public class PresenceCustomTaskPaneManager
    {
        #region Fields

        /// <summary>
        /// Explorer window the pane belongs to
        /// </summary>
        private WrappedExplorer wrappedExplorer;

        /// <summary>
        /// Content of the pane
        /// </summary>
        private PresencePanelControl presencePanelControl;

        /// <summary>
        /// The pane, or null until InitializeUserControl
        /// </summary>
        private CustomTaskPane customTaskPane;

        #endregion

        #region Events & Properties

        /// <summary>
        /// The pane was moved, resized or docked elsewhere
        /// </summary>
        public event PanelOrientationUpdatedEventHandler PanelOrientationUpdated;

        /// <summary>
        /// The pane was closed
        /// </summary>
        public event PanelOrientationClosedEventHandler PanelOrientationClosed;

        /// <summary>
        /// Last known position and size of the panel
        /// </summary>
        public PanelScreenData ScreenData { get; set; }

        /// <summary>
        /// Docks the pane by orientation name ("Left", "Right", "Top", "Bottom", "Floating"); an
        /// empty or unknown name leaves the pane where it is.
        /// </summary>
        public string DockOrientation
        {
            set
            {
                DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

                MsoCTPDockPosition dockPosition;
                if ((null != customTaskPane) && TryGetDockPosition(value, out dockPosition))
                {
                    customTaskPane.DockPosition = dockPosition;
                }

                DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            }
        }

        #endregion

        #region ctor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="wrappedExplorer">Explorer window the pane belongs to</param>
        public PresenceCustomTaskPaneManager(WrappedExplorer wrappedExplorer)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            this.wrappedExplorer = wrappedExplorer;

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        #endregion

        #region Public

        /// <summary>
        /// Creates the panel and its pane (once) and sets the panel's view
        /// </summary>
        /// <param name="startupView">Name of the list's view, from the settings</param>
        public void InitializeUserControl(string startupView)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            if (null == customTaskPane)
            {
                presencePanelControl = new PresencePanelControl(wrappedExplorer.Manager.ThisAddIn);
                customTaskPane = wrappedExplorer.Manager.ThisAddIn.CustomTaskPanes.Add(
                    presencePanelControl,
                    OILanguageController.GetInstance.Presence.PresenceTitle,
                    wrappedExplorer.Explorer);
                customTaskPane.VisibleChanged += CustomTaskPaneVisibleChanged;
                customTaskPane.DockPositionChanged += CustomTaskPaneDockPositionChanged;
            }
            presencePanelControl.SetView(startupView);

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Position of the panel on the screen and size of the pane
        /// </summary>
        public PanelScreenData GetPanelScreenData()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            PanelScreenData screenData = new PanelScreenData();
            if (null != customTaskPane)
            {
                Point position = presencePanelControl.PointToScreen(Point.Empty);
                screenData.XPos = position.X;
                screenData.YPos = position.Y;
                screenData.Width = customTaskPane.Width;
                screenData.Height = customTaskPane.Height;
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return screenData;
        }

        /// <summary>
        /// Shows the pane docked by the orientation
        /// </summary>
        /// <param name="orientation">Saved orientation name</param>
        public void ShowPresencePaneControl(string orientation)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            if (null != customTaskPane)
            {
                DockOrientation = orientation;
                customTaskPane.Visible = true;
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Hides the pane
        /// </summary>
        public void HideControl()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            if (null != customTaskPane)
            {
                customTaskPane.Visible = false;
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Removes the pane and the panel; InitializeUserControl creates them again
        /// </summary>
        public void Deinitialize()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            if (null != customTaskPane)
            {
                customTaskPane.VisibleChanged -= CustomTaskPaneVisibleChanged;
                customTaskPane.DockPositionChanged -= CustomTaskPaneDockPositionChanged;
                // Removing the pane disposes the pane but not its control.
                wrappedExplorer.Manager.ThisAddIn.CustomTaskPanes.Remove(customTaskPane);
                customTaskPane = null;

                presencePanelControl.Dispose();
                presencePanelControl = null;
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Releases the pane and the panel
        /// </summary>
        public void Dispose()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            Deinitialize();

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        #endregion

        #region Private - Event Handling

        /// <summary>
        /// The pane was shown or hidden (also when the user closed it)
        /// </summary>
        private void CustomTaskPaneVisibleChanged(object sender, EventArgs e)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            try
            {
                PanelOrientationClosedEventHandler handler = PanelOrientationClosed;
                if (!customTaskPane.Visible && (null != handler))
                {
                    handler(customTaskPane);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), ex.Message, ex);
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// The pane was docked elsewhere, moved or resized
        /// </summary>
        private void CustomTaskPaneDockPositionChanged(object sender, EventArgs e)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            try
            {
                // Read once the move has been processed: during the move event the panel's screen
                // position can still be the old one.
                wrappedExplorer.Manager.ThisAddIn.Controller.UIThreadAccessor.BeginInvoke(new MethodInvoker(UpdatePanelOrientation));
            }
            catch (Exception ex)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), ex.Message, ex);
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Keeps the panel's new place and reports it with the pane's orientation
        /// </summary>
        private void UpdatePanelOrientation()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            try
            {
                // The pane may have been removed meanwhile.
                if (null != customTaskPane)
                {
                    ScreenData = GetPanelScreenData();
                    PanelOrientationUpdatedEventHandler handler = PanelOrientationUpdated;
                    if (null != handler)
                    {
                        handler(customTaskPane, GetOrientation(customTaskPane.DockPosition));
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), ex.Message, ex);
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        #endregion

        #region Private - Orientation

        /// <summary>
        /// Orientation name of a dock position
        /// </summary>
        private static string GetOrientation(MsoCTPDockPosition dockPosition)
        {
            switch (dockPosition)
            {
                case MsoCTPDockPosition.msoCTPDockPositionLeft:
                    return "Left";
                case MsoCTPDockPosition.msoCTPDockPositionTop:
                    return "Top";
                case MsoCTPDockPosition.msoCTPDockPositionBottom:
                    return "Bottom";
                case MsoCTPDockPosition.msoCTPDockPositionFloating:
                    return "Floating";
                default:
                    return "Right";
            }
        }

        /// <summary>
        /// Dock position of an orientation name; false for an empty or unknown name
        /// </summary>
        private static bool TryGetDockPosition(string orientation, out MsoCTPDockPosition dockPosition)
        {
            switch (orientation)
            {
                case "Left":
                    dockPosition = MsoCTPDockPosition.msoCTPDockPositionLeft;
                    return true;
                case "Right":
                    dockPosition = MsoCTPDockPosition.msoCTPDockPositionRight;
                    return true;
                case "Top":
                    dockPosition = MsoCTPDockPosition.msoCTPDockPositionTop;
                    return true;
                case "Bottom":
                    dockPosition = MsoCTPDockPosition.msoCTPDockPositionBottom;
                    return true;
                case "Floating":
                    dockPosition = MsoCTPDockPosition.msoCTPDockPositionFloating;
                    return true;
                default:
                    dockPosition = MsoCTPDockPosition.msoCTPDockPositionRight;
                    return false;
            }
        }

        #endregion
    }
}
