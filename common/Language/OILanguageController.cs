namespace Lorvolin.CA.OutlookIntegrationCommon.Language
{
    // SKELETON: to be implemented (issue 3)
    public class OILanguageController
    {
        private static readonly OILanguageController instance = new OILanguageController();
        public static OILanguageController GetInstance { get { return instance; } }
        public CallTexts Call { get; } = new CallTexts();
        public CommonTexts Common { get; } = new CommonTexts();
        public PresenceTexts Presence { get; } = new PresenceTexts();
        public NS1000Texts NS1000 { get; } = new NS1000Texts();
        public ErrorMessageTexts ErrorMessage { get; } = new ErrorMessageTexts();
        public InfoMessageTexts InfoMessage { get; } = new InfoMessageTexts();
        public class CallTexts
        {
            public string AnswerCall { get; set; } public string CallControl { get; set; } public string CallHistory { get; set; }
            public string Contact { get; set; } public string Dial { get; set; } public string HangUp { get; set; } public string ParkCall { get; set; }
            public string ParkPickup { get; set; } public string RecordToVM { get; set; } public string RedirectCall { get; set; }
            public string StatusConnected { get; set; } public string StatusHold { get; set; } public string StatusIncoming { get; set; }
            public string StatusRecall { get; set; } public string StatusRinging { get; set; } public string StopRecording { get; set; }
            public string TransferCall { get; set; } public string WriteMemo { get; set; } public string HoldCall { get; set; } public string TransferToVM { get; set; }
        }
        public class CommonTexts { public string LorvolinPBX { get; set; } }
        public class PresenceTexts { public string HidePresencePanel { get; set; } public string ShowPresencePanel { get; set; } public string PresenceTitle { get; set; } }
        public class NS1000Texts { public string PlaybackWithPC { get; set; } public string PlaybackWithPhone { get; set; } public string Settings { get; set; } public string UnifiedMessaging { get; set; } public string ViewFax { get; set; } }
        public class ErrorMessageTexts { public string Category { get; set; } public string ErrorFailedToPlaySound { get; set; } public string ErrorFailedToViewFax { get; set; } public string ErrorWebMcURLNotAvailable { get; set; } }
        public class InfoMessageTexts { public string Category { get; set; } public string ContactLimitReached { get; set; } public string RetrievingContact { get; set; } }
    }
}
