using System.Collections.Generic;
namespace Lorvolin.CA.OutlookIntegrationCommon.Connection
{
    // SKELETON: to be implemented (issue 4)
    public class DataConnectorManager
    {
        private static readonly DataConnectorManager instance = new DataConnectorManager();
        public static DataConnectorManager Instance { get { return instance; } }
        public ContactConnector ContactConnector { get; } = new ContactConnector();
    }
    public class ContactConnector
    {
        public event GetOutlookContactNameEventHandler NotifyGetOutlookContactName;
        public event GetOutlookContactNameListEventHandler NotifyGetOutlookContactNameList;
        public void GetOutlookContactNameResponse(string callerNumber, string name) { }
        public void GetOutlookContactNameListResponse(Dictionary<string, string> names) { }
    }
}
