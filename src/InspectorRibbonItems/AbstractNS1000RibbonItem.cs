namespace Lorvolin.CA.OutlookIntegration2010.InspectorRibbonItems
{
    using System;
    using System.Reflection;
    using Lorvolin.CA.OutlookIntegration2010.InspectorRibbonTab;
    using Lorvolin.CA.OutlookIntegrationCommon.AddIn;
    using Lorvolin.CA.OutlookIntegrationCommon.Features.NS1000;
    using Lorvolin.LoggerIF;

    /// <summary>
    /// Class For AbstractNS1000RibbonItem
    /// </summary>
    public abstract class AbstractNS1000RibbonItem : AbstractInspectorRibbonItem
    {
        /// <summary>
        /// Field for MessageType
        /// </summary>
        private MessageType messageType;

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the AbstractNS1000RibbonItem class.
        /// </summary>
        /// <param name="ribbonTab">The instance of AbstractInspectorRibbonTab.</param>
        protected AbstractNS1000RibbonItem(InspectorNS1000RibbonTab ribbonTab)
            : base(ribbonTab)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            // With a null tab, MessageType keeps its enum default.
            if (null != ribbonTab)
            {
                // Copied once here, so later changes to the tab's MessageType are not seen by this
                // item.
                this.MessageType = ribbonTab.MessageType;
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the MessageType of the class
        /// </summary>
        protected MessageType MessageType
        {
            get { return this.messageType; }
            set { this.messageType = value; }
        }
        #endregion

        #region CheckSupported

        /// <summary>
        /// Checks whether OutlookIntegrationFeature is supported.
        /// </summary>
        /// <returns>
        /// True, if it needs to be supported else, false.
        /// </returns>
        protected override bool CheckSupported()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            bool flag = false;

            try
            {
                // FeatureName and MessageType form the lookup key, so a subclass must set
                // FeatureName before this runs.
                DisplayType isFeatureSupported = OutlookWindowManager.Instance.CheckDisplay(WindowType.Ribbon.ToString(), this.FeatureName, this.MessageType.ToString());
                // Only Normal shows the item. Hidden, any other value and an exception all leave
                // it hidden.
                switch (isFeatureSupported)
                {
                    case DisplayType.Hidden:
                        flag = false;
                        break;

                    case DisplayType.Normal:
                        flag = true;
                        break;

                    default:
                        flag = false;
                        break;
                }
            }
            catch (Exception exception)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), exception.Message);
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return flag;
        } 
        #endregion
    }
}
