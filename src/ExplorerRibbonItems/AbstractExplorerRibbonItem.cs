using System;
using System.Reflection;
using stdole;
using System.Drawing;
using System.Windows.Forms;
using Lorvolin.LoggerIF;
using Lorvolin.CA.OutlookIntegration2010.AddIn;
using Lorvolin.CA.OutlookIntegration2010.Explorer;
using Lorvolin.CA.OutlookIntegration2010.ExplorerRibbonsTab;
using Lorvolin.CA.OutlookIntegration2010.Ribbon;
using Lorvolin.CA.OutlookIntegrationCommon.AddIn;
using Lorvolin.CA.OutlookIntegrationCommon.Common;
using Lorvolin.CA.OutlookIntegrationCommon.Language;
using Microsoft.Office.Core;

namespace Lorvolin.CA.OutlookIntegration2010.ExplorerRibbonItems
{
    /// <summary>
    /// This is the super class for all Ribbon Buttons in the Explorer's Ribbon
    /// </summary>
    public abstract class AbstractExplorerRibbonItem : IRibbonButton
    {
        private WrappedExplorer wrappedExplorer;
        private bool ribbonButtonVisible;
        private bool ribbonButtonEnabled;
        private string caption;
        private Image image;
        private string featureName;

        /// <summary>
        /// Wrapped explorer
        /// </summary>
        protected WrappedExplorer WrappedExplorer
        {
            get { return wrappedExplorer; }
            set { wrappedExplorer = value; }
        }

        /// <summary>
        /// Visibility of Ribbon Button
        /// </summary>
        protected bool RibbonButtonVisible
        {
            get { return ribbonButtonVisible; }
            set { ribbonButtonVisible = value; }
        }

        /// <summary>
        /// Status of Ribbon Button
        /// </summary>
        protected bool RibbonButtonEnabled
        {
            get { return ribbonButtonEnabled; }
            set { ribbonButtonEnabled = value; }
        }

        /// <summary>
        /// Caption of item
        /// </summary>
        protected string Caption
        {
            get { return caption; }
            set { caption = value; }
        }

        /// <summary>
        /// Image of item
        /// </summary>
        protected Image Image
        {
            get { return image; }
            set { image = value; }
        }

        /// <summary>
        /// Check feature's object name
        /// </summary>
        protected string FeatureName
        {
            get { return featureName; }
            set { featureName = value; }
        }

        /// <summary>
        /// wrapped Tab that has this Item
        /// </summary>
        public AbstractExplorerRibbonTab RibbonTab { get; protected set; }

        /// <summary>
        /// Constructor
        /// </summary>
        protected AbstractExplorerRibbonItem(AbstractExplorerRibbonTab ribbonTab)
        {
            // The tab may be null; WrappedExplorer then stays null, and UpdateAvailability,
            // Invalidate and the event handlers that reach through it will throw or log an error.
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            RibbonTab = ribbonTab;
            // Without this guard a null tab would throw here, so an item can be built before its
            // tab exists, but it cannot then be initialized usefully.
            if (ribbonTab != null)
            {
                WrappedExplorer = ribbonTab.WrappedExplorer;
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }        

        /// <summary>
        /// Initialization of the ribbon item
        /// </summary>
        public virtual void Initialize()
        {
            // Availability is computed before events are connected, so the first Ribbon query sees
            // a current state even if no availability or language event ever fires.
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            // Update availability
            UpdateAvailability();

            // Connect events
            ConnectEvents();

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Deinitilization of the ribbon item
        /// </summary>
        public virtual void Deinitialize()
        {
            // Deinitialize only detaches the static event handlers; without it the static managers
            // keep this item reachable and keep calling it after its explorer is gone.
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            // Disconnect events
            DisconnectEvents();

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Event to retrieve the item's label
        /// </summary>
        public virtual string GetLabel()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return Caption;
        }

        /// <summary>
        /// Event to retrieve the item's text
        /// </summary>
        public virtual string GetText()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return string.Empty;
        }

        /// <summary>
        /// Event to retrieve the item's image
        /// </summary>
        public virtual IPictureDisp GetImage(IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            // Image may be null when a subclass sets none; what the converter returns then depends
            // on IPictureDispConverter.
            return IPictureDispConverter.GetIPictureDispFromPicture(Image);
        }

        /// <summary>
        /// Event to retrieve the item's visibility
        /// </summary>
        public bool GetVisible()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return RibbonButtonVisible;
        }

        /// <summary>
        /// Event to retrieve the item's enable status
        /// </summary>
        public virtual bool GetEnable()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return RibbonButtonEnabled;
        }

        /// <summary>
        /// Event to process the item's when it is selected
        /// </summary>
        public virtual void OnAction(IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Event to process the item's when it is toggle pressed 
        /// </summary>
        public virtual void OnToggleAction()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Event to retrieve the item's content
        /// </summary>
        public virtual string GetContent()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return string.Empty;
        }

        /// <summary>
        /// Event to retrieve the item's pressed
        /// </summary>
        public virtual bool GetPressed()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return false;
        }

        /// <summary>
        /// Event to process the item's when dropdown box is changed 
        /// </summary>
        public virtual void OnChange(string text)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Event to retrieve the dropdown item's count
        /// </summary>
        public virtual int GetItemCount()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return 0;
        }

        /// <summary>
        /// Event to retrieve the dropdown box item's label
        /// </summary>
        public virtual string GetItemLabel(int index)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return string.Empty;
        }

        /// <summary>
        /// Update ribbon item's state based on the feature's availability and the ribbon button's state
        /// </summary>
        protected virtual void UpdateAvailability()
        {
            // Called at start and on every FeatureManager.AvailabilityUpdated, which may be raised
            // from a non-UI thread.
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            try
            {
                // Invoke in the UIThread if needed
                if (WrappedExplorer.Manager.ThisAddIn.Controller.UIThreadAccessor.InvokeRequired)
                {
                    // BeginInvoke queues a fresh call on the UI thread and returns at once, so the
                    // state below is set later, not by the time this call returns.
                    WrappedExplorer.Manager.ThisAddIn.Controller.UIThreadAccessor.BeginInvoke(
                        new MethodInvoker(delegate { UpdateAvailability(); }));
                    return;
                }

                // Both the global feature switch for FeatureName and the subclass check must
                // agree; either false hides the button.
                RibbonButtonVisible = FeatureManager.CheckSupported(FeatureName) && CheckSupported();

                // When the button is hidden, RibbonButtonEnabled keeps its previous value and
                // neither UpdateUI nor DisableUI runs.
                if (RibbonButtonVisible)
                {
                    RibbonButtonEnabled = FeatureManager.CheckEnabled(FeatureName) && CheckEnabled();

                    if (RibbonButtonEnabled)
                    {
                        UpdateUI();
                    }
                    else
                    {
                        DisableUI();
                    }
                }

                // Invalidate runs even when hidden, so Office calls GetVisible again and removes
                // the button.
                Invalidate();
            }
            catch (Exception e)
            {
                // Errors are only logged so a failing feature query cannot break the Ribbon
                // callback or the event that raised it.
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), e.Message, e);
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Check whether if ribbon button enabled outgoing button controller's condition and if the button is enabled
        /// </summary>
        protected virtual bool CheckEnabled()
        {
            // Default for subclasses: no extra condition beyond FeatureManager, so the button is
            // enabled whenever the feature is.
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return true;
        }

        /// <summary>
        /// Check whether if ribbon button enabled outgoing button controller's condition and if the button is supported
        /// </summary>
        protected virtual bool CheckSupported()
        {
            // Default for subclasses: no extra condition beyond FeatureManager, so the button is
            // visible whenever the feature is supported.
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return true;
        }

        /// <summary>
        /// Update user interface
        /// </summary>
        protected virtual void UpdateUI()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Disbale user interface
        /// </summary>
        protected virtual void DisableUI()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Update display language
        /// </summary>
        protected virtual void UpdateLanguage()
        {
            // Subclasses refresh Caption before calling this, since Invalidate only makes Office
            // ask GetLabel again.
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            // Update UI
            Invalidate();

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Force UI redraw
        /// </summary>
        protected void Invalidate()
        {
            // Office Ribbon callbacks are only requested again after Invalidate; changed fields
            // are not shown until then.
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            try
            {
                // Invoke in the UIThread if needed
                if (WrappedExplorer.Manager.ThisAddIn.Controller.UIThreadAccessor.InvokeRequired)
                {
                    // Marshalled to the UI thread because the Ribbon object is a COM object owned
                    // by it.
                    WrappedExplorer.Manager.ThisAddIn.Controller.UIThreadAccessor.BeginInvoke(
                        new MethodInvoker(delegate { Invalidate(); }));
                    return;
                }

                // Invalidate whole ribbon
                if (RibbonTab != null && RibbonTab.Ribbon != null)
                {
                    // The whole ribbon is invalidated, so every item on it is queried again, not
                    // only this one.
                    RibbonTab.Ribbon.Invalidate();
                }
            }
            catch (Exception e)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), e.Message, e);
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Connect events
        /// </summary>
        protected virtual void ConnectEvents()
        {
            // The handlers are on static events; each call to ConnectEvents without a matching
            // DisconnectEvents adds another subscription and duplicate updates.
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            // Language
            OILanguageManager.LanguageChanged += UpdateLanguage;

            // Checking
            FeatureManager.AvailabilityUpdated += UpdateAvailability;

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Disconnect events
        /// </summary>
        protected virtual void DisconnectEvents()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            // Language
            OILanguageManager.LanguageChanged -= UpdateLanguage;

            // Checking
            FeatureManager.AvailabilityUpdated -= UpdateAvailability;

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }
    }
}
