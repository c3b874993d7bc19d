using System.Reflection;
using Lorvolin.CA.OutlookIntegrationCommon.Interface;
using Lorvolin.CA.OutlookIntegrationDataContracts;
using Lorvolin.LoggerIF;

namespace Lorvolin.CA.OutlookIntegrationCommon.Features.Call
{
    /// <summary>
    /// Ties one call to the Outlook contact item shown with call controls for it, and keeps track
    /// of whether that item's window is open (IsShown) and hosts the call controls
    /// (IsContactItemOccupied).
    /// </summary>
    public class CallUi
    {
        #region Properties

        /// <summary>
        /// The call this entry belongs to.
        /// </summary>
        public CallControlInfo CallControlInfo { get; set; }

        /// <summary>
        /// The caller's contact as held in memory, or a new unsaved one holding the caller's number.
        /// </summary>
        public IContactContextMenu ContactInfo { get; set; }

        /// <summary>
        /// The Outlook.ContactItem shown for the call.
        /// </summary>
        public object ContactItem { get; set; }

        /// <summary>
        /// True while the contact's window hosts the call controls of this call.
        /// </summary>
        public bool IsContactItemOccupied { get; set; }

        /// <summary>
        /// True between the contact item's Open and Close events.
        /// </summary>
        public bool IsShown { get; set; }

        #endregion

        #region Contact Item Event Handlers

        /// <summary>
        /// The contact item's window opened.
        /// </summary>
        internal void ContactItem_Open(ref bool Cancel)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            IsShown = true;
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// The contact item's window closed: it is no longer shown and no longer hosts the call
        /// controls.
        /// </summary>
        internal void ContactItem_Close(ref bool Cancel)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            IsShown = false;
            IsContactItemOccupied = false;
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        #endregion
    }
}
