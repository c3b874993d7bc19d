using System.Collections;
namespace Lorvolin.CA.OutlookIntegrationCommon.Call
{
    // SKELETON: to be implemented (issue 4)
    public class CallManager
    {
        public event CallControlDelegateEventHandler CallControlCommandReceived;
        public Hashtable CallList { get; } = new Hashtable();
        public void MakeCall(string number) { }
        public void AnswerCall(string callId) { }
        public void HangUpCall(string callId) { }
        public void HoldCall(string callId) { }
        public void ParkCall(string callId) { }
        public void ParkRetrieve() { }
        public void RedirectCall(string callId) { }
        public void TransferCall(string callId, string destination) { }
        public void TransferToVM(string callId) { }
        public void RecordToVM(string callId) { }
        public void WriteMemo(string callId) { }
        public void ShowCallHistoryWindow() { }
        public void ShowContactItem(string callId) { }
    }
}
