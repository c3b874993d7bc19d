namespace Lorvolin.CA.OutlookIntegrationCommon.Language
{
    // SKELETON: to be implemented (issue 3)
    public static class OILanguageManager
    {
        public delegate void LanguageChangeEventHandler();
        public static event LanguageChangeEventHandler LanguageChanged;
        public static void ChangeLanguage(string language) { if (LanguageChanged != null) LanguageChanged(); }
    }
}
