using System;
using System.Collections.Generic;
using Lorvolin.CA.OutlookIntegrationCommon.Interface;
namespace Lorvolin.CA.OutlookIntegrationCommon.AddIn
{
    // SKELETON: to be implemented (issue 6)
    public abstract class AbstractOutlookContactManager
    {
        public abstract void Initialize();
        public abstract void Deinitialize();
        public abstract object GetOutlookContactItemByEntryId(string entryId);
        public abstract void AddInspector(object wrappedInspector);
        public abstract void RemoveInspector(Guid wrappedInspectorGuid);
        public abstract void AddExplorer(object wrappedExplorer);
        public abstract void RemoveExplorer(Guid wrappedExplorerGuid);
        public List<IContactContextMenu> GetAllOutlookContactInfoByNumber(string number) { return new List<IContactContextMenu>(); }
        protected IContactContextMenu GetFirstOutlookContactInfoByNumber(string number) { return null; }
        protected void SetOutlookContactItemsCapacity(int capacity) { }
        protected void SetOutlookContactItems(List<IContactContextMenu> contacts) { }
        protected int TotalOutlookContactItems() { return 0; }
        protected bool AddOutlookContactItem(IContactContextMenu contact) { return false; }
        protected void UpdateFirstOutlookContactItemByEntryId(string entryId, IContactContextMenu contact) { }
        protected void RemoveFirstOutlookContactItemByEntryId(string entryId) { }
        protected void ClearOutlookContactItems() { }
    }
}
