using System.Reflection;
using Lorvolin.LoggerIF;

namespace Lorvolin.CA.OutlookIntegrationCommon.Language
{
    /// <summary>
    /// Selects the language of the add-in's texts and tells the ribbon items when it changes.
    /// The CA link calls ChangeLanguage when the CA server reports a language change.
    /// </summary>
    public static class OILanguageManager
    {
        #region Events

        /// <summary>
        /// Handler of LanguageChanged.
        /// </summary>
        public delegate void LanguageChangeEventHandler();

        /// <summary>
        /// Raised after the texts of a new language were loaded; may be raised on a non-UI thread.
        /// </summary>
        public static event LanguageChangeEventHandler LanguageChanged;

        #endregion

        #region Methods

        /// <summary>
        /// Loads the texts of the language into OILanguageController and raises LanguageChanged.
        /// A language without a data file leaves the current texts and raises nothing.
        /// </summary>
        /// <param name="language">Language name ("en", "ja"); a region part ("ja-JP") is ignored.</param>
        public static void ChangeLanguage(string language)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            string name = (language ?? string.Empty).Trim().Split('-')[0].ToLowerInvariant();
            DebugLog.Instance.Info(MethodBase.GetCurrentMethod(), "Language: " + name);
            if (OILanguageController.GetInstance.Load(name))
            {
                LanguageChangeEventHandler handler = LanguageChanged;
                if (null != handler)
                {
                    handler();
                }
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        #endregion
    }
}
