using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.Linq;
using Lorvolin.LoggerIF;

namespace Lorvolin.CA.OutlookIntegrationCommon.Language
{
    /// <summary>
    /// Holds the texts of the add-in in the current language. The texts of each language come from
    /// the language data file embedded in the add-in (OILanguage_&lt;language&gt;.xml), one element
    /// per section and one child element per text. English is loaded at start;
    /// OILanguageManager.ChangeLanguage loads another file.
    /// </summary>
    public class OILanguageController
    {
        #region Fields

        /// <summary>
        /// Language loaded at start.
        /// </summary>
        internal const string DefaultLanguage = "en";

        /// <summary>
        /// The only instance.
        /// </summary>
        private static readonly OILanguageController instance = new OILanguageController();

        /// <summary>
        /// Texts of the current language, keyed "Section.Text". Replaced as a whole on a change of
        /// language, so readers on other threads see either the old or the new set.
        /// </summary>
        private volatile Dictionary<string, string> texts = new Dictionary<string, string>();

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes the instance with the default language.
        /// </summary>
        private OILanguageController()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            Call = new CallTexts(this);
            Common = new CommonTexts(this);
            Presence = new PresenceTexts(this);
            NS1000 = new NS1000Texts(this);
            ErrorMessage = new ErrorMessageTexts(this);
            InfoMessage = new InfoMessageTexts(this);
            Load(DefaultLanguage);
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the only instance; its sections always read the current language.
        /// </summary>
        public static OILanguageController GetInstance
        {
            get { return instance; }
        }

        /// <summary>
        /// Gets the call control texts.
        /// </summary>
        public CallTexts Call { get; private set; }

        /// <summary>
        /// Gets the texts shared by all windows.
        /// </summary>
        public CommonTexts Common { get; private set; }

        /// <summary>
        /// Gets the presence texts.
        /// </summary>
        public PresenceTexts Presence { get; private set; }

        /// <summary>
        /// Gets the unified messaging texts.
        /// </summary>
        public NS1000Texts NS1000 { get; private set; }

        /// <summary>
        /// Gets the error message texts.
        /// </summary>
        public ErrorMessageTexts ErrorMessage { get; private set; }

        /// <summary>
        /// Gets the information message texts.
        /// </summary>
        public InfoMessageTexts InfoMessage { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// Loads the language data file of the language. On failure the current texts stay.
        /// </summary>
        /// <param name="language">Language name of the data file, e.g. "en" or "ja".</param>
        /// <returns>True when the texts of the language were loaded.</returns>
        internal bool Load(string language)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            bool loaded = false;
            try
            {
                string resourceName = "Lorvolin.CA.OutlookIntegrationCommon.OILanguage_" + language + ".xml";
                using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
                {
                    if (null == stream)
                    {
                        ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), "No language data for " + language);
                    }
                    else
                    {
                        Dictionary<string, string> newTexts = new Dictionary<string, string>();
                        foreach (XElement section in XDocument.Load(stream).Root.Elements())
                        {
                            foreach (XElement text in section.Elements())
                            {
                                newTexts[section.Name.LocalName + "." + text.Name.LocalName] = text.Value;
                            }
                        }
                        texts = newTexts;
                        loaded = true;
                    }
                }
            }
            catch (Exception e)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), e.Message, e);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return loaded;
        }

        /// <summary>
        /// Gets a text of the current language; empty when the data file lacks it.
        /// </summary>
        /// <param name="section">Section element name.</param>
        /// <param name="name">Text element name.</param>
        /// <returns>The text.</returns>
        private string GetText(string section, string name)
        {
            string text;
            return texts.TryGetValue(section + "." + name, out text) ? text : string.Empty;
        }

        #endregion

        #region Sections

        /// <summary>
        /// Base of the sections: reads the texts of one section of the controller.
        /// </summary>
        public abstract class Texts
        {
            private readonly OILanguageController controller;
            private readonly string section;

            internal Texts(OILanguageController controller, string section)
            {
                this.controller = controller;
                this.section = section;
            }

            /// <summary>
            /// Gets the text of this section with the name.
            /// </summary>
            protected string Get(string name)
            {
                return controller.GetText(section, name);
            }
        }

        /// <summary>
        /// Call control texts.
        /// </summary>
        public class CallTexts : Texts
        {
            internal CallTexts(OILanguageController controller) : base(controller, "Call") { }
            public string AnswerCall { get { return Get("AnswerCall"); } }
            public string CallControl { get { return Get("CallControl"); } }
            public string CallHistory { get { return Get("CallHistory"); } }
            public string Contact { get { return Get("Contact"); } }
            public string Dial { get { return Get("Dial"); } }
            public string HangUp { get { return Get("HangUp"); } }
            public string HoldCall { get { return Get("HoldCall"); } }
            public string ParkCall { get { return Get("ParkCall"); } }
            public string ParkPickup { get { return Get("ParkPickup"); } }
            public string RecordToVM { get { return Get("RecordToVM"); } }
            public string RedirectCall { get { return Get("RedirectCall"); } }
            public string StatusConnected { get { return Get("StatusConnected"); } }
            public string StatusHold { get { return Get("StatusHold"); } }
            public string StatusIncoming { get { return Get("StatusIncoming"); } }
            public string StatusRecall { get { return Get("StatusRecall"); } }
            public string StatusRinging { get { return Get("StatusRinging"); } }
            public string StopRecording { get { return Get("StopRecording"); } }
            public string TransferCall { get { return Get("TransferCall"); } }
            public string TransferToVM { get { return Get("TransferToVM"); } }
            public string WriteMemo { get { return Get("WriteMemo"); } }
        }

        /// <summary>
        /// Texts shared by all windows.
        /// </summary>
        public class CommonTexts : Texts
        {
            internal CommonTexts(OILanguageController controller) : base(controller, "Common") { }
            public string LorvolinPBX { get { return Get("LorvolinPBX"); } }
        }

        /// <summary>
        /// Presence texts.
        /// </summary>
        public class PresenceTexts : Texts
        {
            internal PresenceTexts(OILanguageController controller) : base(controller, "Presence") { }
            public string HidePresencePanel { get { return Get("HidePresencePanel"); } }
            public string ShowPresencePanel { get { return Get("ShowPresencePanel"); } }
            public string PresenceTitle { get { return Get("PresenceTitle"); } }
        }

        /// <summary>
        /// Unified messaging texts.
        /// </summary>
        public class NS1000Texts : Texts
        {
            internal NS1000Texts(OILanguageController controller) : base(controller, "NS1000") { }
            public string PlaybackWithPC { get { return Get("PlaybackWithPC"); } }
            public string PlaybackWithPhone { get { return Get("PlaybackWithPhone"); } }
            public string Settings { get { return Get("Settings"); } }
            public string UnifiedMessaging { get { return Get("UnifiedMessaging"); } }
            public string ViewFax { get { return Get("ViewFax"); } }
        }

        /// <summary>
        /// Error message texts.
        /// </summary>
        public class ErrorMessageTexts : Texts
        {
            internal ErrorMessageTexts(OILanguageController controller) : base(controller, "ErrorMessage") { }
            public string Category { get { return Get("Category"); } }
            public string ErrorFailedToPlaySound { get { return Get("ErrorFailedToPlaySound"); } }
            public string ErrorFailedToViewFax { get { return Get("ErrorFailedToViewFax"); } }
            public string ErrorWebMcURLNotAvailable { get { return Get("ErrorWebMcURLNotAvailable"); } }
        }

        /// <summary>
        /// Information message texts.
        /// </summary>
        public class InfoMessageTexts : Texts
        {
            internal InfoMessageTexts(OILanguageController controller) : base(controller, "InfoMessage") { }
            public string Category { get { return Get("Category"); } }
            public string ContactLimitReached { get { return Get("ContactLimitReached"); } }
            public string RetrievingContact { get { return Get("RetrievingContact"); } }
        }

        #endregion
    }
}
