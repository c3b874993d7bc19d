using System.Collections.Generic;
using System.ServiceModel;

namespace Lorvolin.CA.OutlookIntegrationDataContracts
{
    /// <summary>
    /// The phone system's client service (the CA server) as the add-in calls it. Every operation is
    /// one-way; the answers come back through ICAServiceCallback.
    /// </summary>
    [ServiceContract(CallbackContract = typeof(ICAServiceCallback), SessionMode = SessionMode.Required)]
    public interface ICAService
    {
        [OperationContract(IsOneWay = true)]
        void Login(string userName);

        [OperationContract(IsOneWay = true)]
        void Logout();

        /// <summary>
        /// A call command: MakeCall, AnswerCall, HangUpCall, HoldCall, ParkCall, ParkRetrieve,
        /// RedirectCall, TransferCall, TransferToVM, RecordToVM, StopRecordToVM or WriteMemo.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void CallCommand(string command, string callId, string number);

        [OperationContract(IsOneWay = true)]
        void ShowCallHistory();

        [OperationContract(IsOneWay = true)]
        void PlayVoiceMessage(string fileName);

        [OperationContract(IsOneWay = true)]
        void SetPresence(string presenceState);

        [OperationContract(IsOneWay = true)]
        void GetOutlookContactNameResponse(string callerNumber, string name);

        [OperationContract(IsOneWay = true)]
        void GetOutlookContactNameListResponse(Dictionary<string, string> names);
    }

    /// <summary>
    /// What the CA server sends to the add-in.
    /// </summary>
    public interface ICAServiceCallback
    {
        /// <summary>
        /// "Log In" or "Log Out", with the features the user's licence lists.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void LoginStatusChanged(string loginStatus, List<string> licensedFeatures);

        [OperationContract(IsOneWay = true)]
        void CallStateChanged(CallControlInfo callControlInfo);

        [OperationContract(IsOneWay = true)]
        void LanguageChanged(string language);

        /// <summary>
        /// The presence states the user may choose and the user's own state.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void PresenceStatesChanged(List<string> presenceStates, string ownPresenceState);

        /// <summary>
        /// A colleague's presence.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void PresenceChanged(string colleague, string presenceState);

        [OperationContract(IsOneWay = true)]
        void GetOutlookContactName(string callerNumber);

        [OperationContract(IsOneWay = true)]
        void GetOutlookContactNameList(List<string> callerNumbers);
    }
}
