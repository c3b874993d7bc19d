namespace Lorvolin.CA.OutlookIntegration2010.ExplorerRibbonsTab
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using Microsoft.Office.Core;
    using Lorvolin.CA.OutlookIntegration2010.Explorer;
    using Lorvolin.CA.OutlookIntegration2010.ExplorerRibbonItems;
    using Lorvolin.CA.OutlookIntegrationCommon.Language;
    using Lorvolin.LoggerIF;

    /// <summary>
    /// Class for Abstract Explorer RibbonTab.
    /// </summary>
    public abstract class AbstractExplorerRibbonTab
    {
        #region Fileds

        /// <summary>
        /// Ribbon tab name.
        /// </summary>
        private string name;

        /// <summary>
        /// Collection of Ribbon item.
        /// </summary>
        private Dictionary<string, AbstractExplorerRibbonItem> ribbonItemCollection = new Dictionary<string, AbstractExplorerRibbonItem>();

        /// <summary>
        /// An instance of IRibbonUI class.
        /// </summary>
        private IRibbonUI ribbon;

        /// <summary>
        /// Wrapped explorer instance.
        /// </summary>
        private WrappedExplorer wrappedexplorer;

        #endregion
        #region Properties

        #region Name

        /// <summary>
        /// Gets or sets  Ribbon tab name.
        /// </summary>
        protected string Name
        {
            get { return this.name; }

            set { this.name = value; }
        }

        #endregion

        #region RibbonItemCollection

        /// <summary>
        /// Gets a collection of Ribbon item.
        /// </summary>
        protected Dictionary<string, AbstractExplorerRibbonItem> RibbonItemCollection
        {
            // Subclasses fill this collection; Initialize and Deinitialize act only on the items
            // in it.
            get { return this.ribbonItemCollection; }
        }

        #endregion

        #region Ribbon

        /// <summary>
        /// Gets or sets  An instance of IRibbonUI class.
        /// </summary>
        public IRibbonUI Ribbon
        {
            get { return this.ribbon; }

            protected set { this.ribbon = value; }
        }

        #endregion

        #region WrappedExplorer

        /// <summary>
        /// Gets or sets  Wrapped explorer instance.
        /// </summary>
        public WrappedExplorer WrappedExplorer
        {
            get { return this.wrappedexplorer; }

            protected set { this.wrappedexplorer = value; }
        }

        #endregion 
        #endregion

        #region Methods

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the AbstractExplorerRibbonTab class.
        /// </summary>
        /// <param name="wrappedExplorer">Wrapped explorer instance.</param>
        /// <param name="ribbon">An instance of IRibbonUI class.</param>
        protected AbstractExplorerRibbonTab(WrappedExplorer wrappedExplorer, IRibbonUI ribbon)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            // Neither argument is checked for null; they are stored as given.
            this.WrappedExplorer = wrappedExplorer;
            this.Ribbon = ribbon;

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }
        #endregion

        #region SetRibbonInstance

        /// <summary>
        /// To Change the Ribbon Instance.
        /// </summary>
        /// <param name="ribbon">An instance of IRibbonUI class.</param>
        public void SetRibbonInstance(IRibbonUI ribbon)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            // Only the stored reference is replaced; the items are not re-initialized here.
            this.Ribbon = ribbon;
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }
        #endregion

        #region Initialize

        /// <summary>
        /// Initialize Explorer Ribbon Tab.
        /// </summary>
        public virtual void Initialize()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            try
            {
                // One try covers the whole loop, so an exception from one item skips the items
                // after it. The error is logged and not rethrown. Order follows dictionary
                // enumeration.
                foreach (AbstractExplorerRibbonItem ribbonItem in this.ribbonItemCollection.Values)
                {
                    ribbonItem.Initialize();
                }
            }
            catch (Exception exception)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), exception.Message, exception);
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }
        #endregion

        #region Deinitialize

        /// <summary>
        ///Destroy Explorer Ribbon Tab.
        /// </summary>
        public virtual void Deinitialize()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            try
            {
                // As in Initialize, a failing item stops the remaining items from being
                // deinitialized, and the error is only logged.
                foreach (AbstractExplorerRibbonItem ribbonItem in this.ribbonItemCollection.Values)
                {
                    ribbonItem.Deinitialize();
                }
            }
            catch (Exception exception)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), exception.Message, exception);
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }
        #endregion 
        #endregion
    }
}
