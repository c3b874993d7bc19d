using System.Collections.Generic;
using Lorvolin.CA.OutlookIntegrationCommon.Features.Call;
using Lorvolin.CA.OutlookIntegrationCommon.Interface;
using Lorvolin.CA.OutlookIntegrationDataContracts;
namespace Lorvolin.CA.OutlookIntegrationCommon.AddIn
{
    // SKELETON: to be implemented (issue 5)
    public abstract class AbstractCallUiManager
    {
        protected Dictionary<string, CallUi> CallUiList { get; } = new Dictionary<string, CallUi>();
        public abstract void Initialize();
        public abstract void Deinitialize();
        public abstract void InitializeCallUi(CallControlInfo callControlInfo);
        public abstract void DeinitializeCallUi(CallControlInfo callControlInfo, bool callAnswered);
        public abstract string GetCallUiName(CallControlInfo callControlInfo);
        public abstract void ShowCallUi(CallControlInfo callControlInfo, bool checkSetting);
        public abstract void ActivateCallUi(object outlookInspector);
        protected abstract bool CloseCallUi(CallUi callUi);
        protected virtual void RemoveCallUi(string callId, bool disposeContactItem) { }
        protected void RemoveCallUi(CallControlInfo callControlInfo, bool disposeContactItem) { }
        protected void AddCallUi(string callId, CallUi callUi) { }
        protected CallUi GetCallUi(CallControlInfo callControlInfo) { return null; }
        protected CallUi GetCallUi(string callId) { return null; }
        protected string GetCallId(string entryId) { return null; }
        protected bool IsContactItemExist(CallControlInfo callControlInfo, ref bool displayed) { return false; }
        protected bool IsCallIdUpdated(CallControlInfo callControlInfo) { return false; }
        protected void SubscribeContactItemEvents(CallUi callUi) { }
        protected void UnsubscribeContactItemEvents(CallUi callUi) { }
        protected bool DisplayCallControlToolBar(Lorvolin.CA.OutlookIntegration2010.ThisAddIn thisAddIn, CallControlInfo callControlInfo, bool saved) { return false; }
        protected List<CallControlInfo> GetCallControlInfoList(List<CallControlInfo> callControlInfoList, IContactContextMenu contact) { return new List<CallControlInfo>(); }
    }
}
