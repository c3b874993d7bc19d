using System.Collections.Generic;
namespace Lorvolin.CA.OutlookIntegrationCommon.AddIn
{
    // SKELETON: to be implemented (issue 4)
    public class SettingsManager
    {
        public delegate void UpdateTransferNumbersEventHandler(List<string> transferNumbers);
        public delegate void UpdateDialedNumbersEventHandler(List<string> dialedNumbers);
        public static event UpdateTransferNumbersEventHandler TransferNumbersUpdated;
        public static event UpdateDialedNumbersEventHandler DialedNumbersUpdated;
        public IEnumerable<string> GetTransferNumbers() { return new List<string>(); }
        public void UpdateTransferNumber(string number) { }
        public IEnumerable<string> GetDialedNumbers() { return new List<string>(); }
        public void UpdateDialedNumber(string number) { }
        public string GetData(string key) { return string.Empty; }
        public void SetData(string key, string value) { }
        public void Save() { }
        public string GetWebMCUrl { get { return string.Empty; } }
    }
}
