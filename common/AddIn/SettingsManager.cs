using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Lorvolin.LoggerIF;

namespace Lorvolin.CA.OutlookIntegrationCommon.AddIn
{
    /// <summary>
    /// The user's settings, kept in Settings.xml in the folder of the "SettingsFolder" application
    /// setting (the user's application data folder when unset): the dialed and transfer number
    /// histories (oldest first, at most HistoryLimit, no duplicates) and named values.
    /// </summary>
    public class SettingsManager
    {
        #region Delegates and Events

        public delegate void UpdateTransferNumbersEventHandler(List<string> transferNumbers);

        public delegate void UpdateDialedNumbersEventHandler(List<string> dialedNumbers);

        /// <summary>
        /// The transfer history changed; raised with the new history, oldest first.
        /// </summary>
        public static event UpdateTransferNumbersEventHandler TransferNumbersUpdated;

        /// <summary>
        /// The dialed history changed; raised with the new history, oldest first.
        /// </summary>
        public static event UpdateDialedNumbersEventHandler DialedNumbersUpdated;

        #endregion

        #region Fields

        /// <summary>
        /// Most numbers a history keeps.
        /// </summary>
        public const int HistoryLimit = 10;

        private const string FileName = "Settings.xml";

        private const string WebMCUrlKey = "WebMCUrl";

        private readonly object lockObject = new object();

        private readonly string filePath;

        private readonly List<string> dialedNumbers = new List<string>();

        private readonly List<string> transferNumbers = new List<string>();

        private readonly Dictionary<string, string> values = new Dictionary<string, string>();

        #endregion

        #region Constructors

        /// <summary>
        /// The settings of the folder the application settings name.
        /// </summary>
        public SettingsManager()
            : this(ConfigurationManager.AppSettings["SettingsFolder"])
        {
        }

        /// <summary>
        /// The settings kept in the given folder (the user's application data folder when empty).
        /// </summary>
        public SettingsManager(string settingsFolder)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            if (string.IsNullOrEmpty(settingsFolder))
            {
                settingsFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Lorvolin", "OutlookIntegration");
            }
            filePath = Path.Combine(settingsFolder, FileName);
            Load();
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The web maintenance URL ("WebMCUrl" value).
        /// </summary>
        public string GetWebMCUrl
        {
            get { return GetData(WebMCUrlKey); }
        }

        public IEnumerable<string> GetTransferNumbers()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            List<string> numbers;
            lock (lockObject)
            {
                numbers = transferNumbers.ToList();
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return numbers;
        }

        /// <summary>
        /// Puts the number at the newest end of the transfer history and saves it.
        /// </summary>
        public void UpdateTransferNumber(string number)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            List<string> history = AddToHistory(transferNumbers, number);
            UpdateTransferNumbersEventHandler handler = TransferNumbersUpdated;
            if (null != history && null != handler)
            {
                handler(history);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        public IEnumerable<string> GetDialedNumbers()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            List<string> numbers;
            lock (lockObject)
            {
                numbers = dialedNumbers.ToList();
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return numbers;
        }

        /// <summary>
        /// Puts the number at the newest end of the dialed history and saves it.
        /// </summary>
        public void UpdateDialedNumber(string number)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            List<string> history = AddToHistory(dialedNumbers, number);
            UpdateDialedNumbersEventHandler handler = DialedNumbersUpdated;
            if (null != history && null != handler)
            {
                handler(history);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// A named value; empty when not set.
        /// </summary>
        public string GetData(string key)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            string value;
            lock (lockObject)
            {
                if (!values.TryGetValue(key, out value))
                {
                    value = string.Empty;
                }
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return value;
        }

        /// <summary>
        /// Sets a named value; Save writes it to the file.
        /// </summary>
        public void SetData(string key, string value)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            lock (lockObject)
            {
                values[key] = value ?? string.Empty;
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Writes the histories and the values to the settings file.
        /// </summary>
        public void Save()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            try
            {
                lock (lockObject)
                {
                    XElement root = new XElement("Settings",
                        new XElement("DialedNumbers", dialedNumbers.Select(number => new XElement("Number", number))),
                        new XElement("TransferNumbers", transferNumbers.Select(number => new XElement("Number", number))),
                        new XElement("Values", values.Select(pair => new XElement("Value", new XAttribute("Key", pair.Key), pair.Value))));
                    Directory.CreateDirectory(Path.GetDirectoryName(filePath));
                    root.Save(filePath);
                }
            }
            catch (Exception e)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), e.Message, e);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Moves (or adds) the number to the newest end, drops the oldest past the limit and
        /// saves. Returns a copy of the new history, or null for an empty number.
        /// </summary>
        private List<string> AddToHistory(List<string> history, string number)
        {
            if (string.IsNullOrEmpty(number))
            {
                return null;
            }
            List<string> copy;
            lock (lockObject)
            {
                history.Remove(number);
                history.Add(number);
                if (history.Count > HistoryLimit)
                {
                    history.RemoveRange(0, history.Count - HistoryLimit);
                }
                copy = history.ToList();
            }
            Save();
            return copy;
        }

        private void Load()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            try
            {
                if (File.Exists(filePath))
                {
                    XElement root = XElement.Load(filePath);
                    dialedNumbers.AddRange(ReadNumbers(root, "DialedNumbers"));
                    transferNumbers.AddRange(ReadNumbers(root, "TransferNumbers"));
                    XElement valuesElement = root.Element("Values");
                    if (null != valuesElement)
                    {
                        foreach (XElement value in valuesElement.Elements("Value"))
                        {
                            values[(string)value.Attribute("Key")] = value.Value;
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

        private static IEnumerable<string> ReadNumbers(XElement root, string name)
        {
            XElement list = root.Element(name);
            return null == list ? Enumerable.Empty<string>() : list.Elements("Number").Select(number => number.Value);
        }

        #endregion
    }
}
