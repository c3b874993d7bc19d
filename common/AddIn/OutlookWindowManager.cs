using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.Linq;
using Lorvolin.LoggerIF;

namespace Lorvolin.CA.OutlookIntegrationCommon.AddIn
{
    /// <summary>
    /// Tells how a ribbon item is displayed for a message, from the display table embedded in the
    /// add-in (OutlookWindowDisplay.xml): an item listed for the window type with the message type
    /// is Normal, anything else Hidden.
    /// </summary>
    public class OutlookWindowManager
    {
        #region Fields

        /// <summary>
        /// Resource name of the display table.
        /// </summary>
        private const string DisplayTableResource = "Lorvolin.CA.OutlookIntegrationCommon.OutlookWindowDisplay.xml";

        /// <summary>
        /// The only instance.
        /// </summary>
        private static readonly OutlookWindowManager instance = new OutlookWindowManager();

        /// <summary>
        /// The display table: "windowType|featureName" → message types the item shows for.
        /// </summary>
        private readonly Dictionary<string, HashSet<string>> displayTable = new Dictionary<string, HashSet<string>>();

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes the instance and loads the display table.
        /// </summary>
        private OutlookWindowManager()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            try
            {
                using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(DisplayTableResource))
                {
                    foreach (XElement window in XDocument.Load(stream).Root.Elements("Window"))
                    {
                        foreach (XElement feature in window.Elements("Feature"))
                        {
                            HashSet<string> messageTypes = new HashSet<string>();
                            foreach (XElement messageType in feature.Elements("MessageType"))
                            {
                                messageTypes.Add(messageType.Value.Trim());
                            }
                            displayTable[(string)window.Attribute("type") + "|" + (string)feature.Attribute("name")] = messageTypes;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), e.Message, e);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the only instance.
        /// </summary>
        public static OutlookWindowManager Instance
        {
            get { return instance; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Checks how the feature's item is displayed in the window for the message type.
        /// </summary>
        /// <param name="windowType">WindowType name, e.g. "Ribbon".</param>
        /// <param name="featureName">Feature name of the item, e.g. "NS1000.ViewFax".</param>
        /// <param name="messageType">MessageType name of the message, e.g. "Fax".</param>
        /// <returns>Normal when the table lists the message type for the item; else Hidden.</returns>
        public DisplayType CheckDisplay(string windowType, string featureName, string messageType)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            DisplayType displayType = DisplayType.Hidden;
            HashSet<string> messageTypes;
            if (displayTable.TryGetValue(windowType + "|" + featureName, out messageTypes)
                && (null != messageType) && messageTypes.Contains(messageType))
            {
                displayType = DisplayType.Normal;
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return displayType;
        }

        #endregion
    }
}
