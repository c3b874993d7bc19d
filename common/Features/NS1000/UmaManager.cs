namespace Lorvolin.CA.OutlookIntegrationCommon.Features.NS1000
{
    // SKELETON: to be implemented (issue 4)
    public class UmaManager
    {
        public void CallUma(string filePath) { }
        public string GetVoiceMessageType(string fileName) { return string.Empty; }
    }
}
