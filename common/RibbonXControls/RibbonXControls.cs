using System;
using System.Reflection;
using System.Security;
using Lorvolin.LoggerIF;

namespace Lorvolin.CA.OutlookIntegrationCommon.RibbonXControls
{
    /// <summary>
    /// Pieces of ribbon XML for dynamic menus: the menu start and end in the customUI namespace and
    /// buttons whose attribute values are XML-escaped.
    /// </summary>
    public static class RibbonXControls
    {
        #region Constants

        /// <summary>
        /// Namespace of Office 2010 ribbon XML.
        /// </summary>
        private const string CustomUINamespace = "http://schemas.microsoft.com/office/2009/07/customui";

        #endregion

        #region Properties

        /// <summary>
        /// Gets the start of a dynamic menu's content.
        /// </summary>
        public static string GetRibbonXmlMenuInitialize
        {
            get { return "<menu xmlns=\"" + CustomUINamespace + "\">"; }
        }

        /// <summary>
        /// Gets the end of a dynamic menu's content.
        /// </summary>
        public static string GetRibbonXmlMenuEnd
        {
            get { return "</menu>"; }
        }

        /// <summary>
        /// Gets a new control id on every read.
        /// </summary>
        public static string GetButtonId
        {
            get { return "Button" + Guid.NewGuid().ToString("N"); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Creates a button element whose label comes from a callback.
        /// </summary>
        /// <param name="id">Control id.</param>
        /// <param name="getLabelCallback">Name of the getLabel callback.</param>
        /// <param name="visible">"true" or "false".</param>
        /// <param name="enabled">"true" or "false".</param>
        /// <param name="onActionCallback">Name of the onAction callback.</param>
        /// <param name="tag">Tag handed to the callbacks.</param>
        /// <returns>The button element.</returns>
        public static string CreateRibbonXmlButtonWithCallbackLabel(string id, string getLabelCallback, string visible, string enabled, string onActionCallback, string tag)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            string button = string.Format(
                "<button id=\"{0}\" getLabel=\"{1}\" visible=\"{2}\" enabled=\"{3}\" onAction=\"{4}\" tag=\"{5}\"/>",
                SecurityElement.Escape(id),
                SecurityElement.Escape(getLabelCallback),
                SecurityElement.Escape(visible),
                SecurityElement.Escape(enabled),
                SecurityElement.Escape(onActionCallback),
                SecurityElement.Escape(tag));
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return button;
        }

        #endregion
    }
}
