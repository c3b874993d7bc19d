/*
 * Tracks one CallUi per call, pairing each call with an Outlook contact item and driving that
 * item's window and the call control of its inspector. InitializeCallUi builds a CallUi and
 * registers it under the call id, then shows it. The CallUi comes from looking the caller number
 * up in the contacts, or from a new unsaved contact. ShowCallUi and ActivateCallUi attach a call
 * to a contact's inspector and mark the contact occupied. DeinitializeCallUi closes the window of
 * an unanswered call and removes the entry, unsubscribing events and releasing the COM item when
 * it is not occupied. All methods share CallUiList and the thisAddIn reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;

using Outlook = Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Tools.Outlook;
using Lorvolin.LoggerIF;
using Lorvolin.CA.OutlookIntegrationDataContracts;
using Lorvolin.CA.OutlookIntegrationCommon;
using Lorvolin.CA.OutlookIntegrationCommon.Features.Call;
using Lorvolin.CA.OutlookIntegrationCommon.Interface;
using Lorvolin.CA.OutlookIntegrationCommon.Contact;
using Lorvolin.CA.OutlookIntegration2010.Inspector;
using Lorvolin.CA.OutlookIntegrationCommon.AddIn;

namespace Lorvolin.CA.OutlookIntegration2010.AddIn
{
    public class CallUiManager : AbstractCallUiManager
    {
        #region Fields

        ///<summary>
        ///Reference to this AddIn instance.
        ///</summary>
        private ThisAddIn thisAddIn = null;

        #endregion
        
        #region Constructor

        /// <summary>
        /// Keeps the add-in reference that gives access to the contact manager, the Outlook
        /// application, the inspector manager and the controller's call list; Initialize does no
        /// further setup.
        /// </summary>
        public CallUiManager(ThisAddIn thisAddIn)
        {
            this.thisAddIn = thisAddIn;
        }

        #endregion

        #region Public Methods

        public override void Initialize()
        {
        }

        public override void Deinitialize()
        {
            if (null != thisAddIn)
            {
                // Only the constructor sets this reference, so after Deinitialize the manager has
                // no add-in to work with.
                thisAddIn = null;
            }
        }

        public override void InitializeCallUi(CallControlInfo callControlInfo)
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            try
            {
                // IsContactItemExist sets this when the call's contact is already displayed. It
                // decides below whether ShowCallUi applies the occupied and toolbar checks.
                bool displayed = false;
                // Check this call is whether exist in CallUiList
                if (!IsContactItemExist(callControlInfo, ref displayed) && !IsCallIdUpdated(callControlInfo))
                {
                    //Create new CallUi
                    CallUi callUi = CreateCallUi(callControlInfo);
                    // Reached only when both base checks found no entry for this call; the new
                    // CallUi is stored under the call id so later lookups by call id find it.
                    if (null != callUi)
                    {
                        //Add new Call UI to CallUiList
                        base.AddCallUi(callControlInfo.CallId, callUi);
                    }
                }
                // An already displayed contact is shown with checkSetting false, which displays
                // and activates it regardless of the occupied flag and toolbar setting; otherwise
                // both checks apply.
                if (displayed)
                {
                    //Show control
                    ShowCallUi(callControlInfo, false);
                }
                else
                {
                    //Show control
                    ShowCallUi(callControlInfo, true);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so the caller's call handling continues and
                // the Exit trace below still runs.
                ErrorLog.Instance.Error(System.Reflection.MethodBase.GetCurrentMethod(), ex.Message, ex);
            }
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        public override void DeinitializeCallUi(CallControlInfo callControlInfo, bool callAnswered)
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            CallUi callUi = GetCallUi(callControlInfo);
            if (null != callUi)
            {
                // For an unanswered call the contact window is closed with its edits discarded; an
                // answered call leaves the window as it is.
                if (!callAnswered)
                {
                    DebugLog.Instance.Info(System.Reflection.MethodBase.GetCurrentMethod(), callControlInfo,
                        " Close Outlook contact");
                    CloseCallUi(callUi);
                }
                // Removal runs whether or not the call was answered, with disposeContactItem set
                // to true.
                RemoveCallUi(callControlInfo, true);
            }
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        public override string GetCallUiName(CallControlInfo callControlInfo)
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            string callUiName = string.Empty;
            CallUi callUi = GetCallUi(callControlInfo);
            if (null != callUi)
            {
                Outlook.ContactItem contactItem = callUi.ContactItem as Outlook.ContactItem;
                if (null != contactItem)
                {
                    // FileAs is preferred and FullName is used when FileAs is empty. The result
                    // stays an empty string when no CallUi exists or its item is not a
                    // ContactItem.
                    callUiName = !string.IsNullOrEmpty(contactItem.FileAs) ? contactItem.FileAs : contactItem.FullName;
                }
            }
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
            return callUiName;
        }

        public override void ShowCallUi(CallControlInfo callControlInfo, bool checkSetting)
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            CallUi callUi = GetCallUi(callControlInfo);
            if (null != callUi
                && null != callUi.ContactInfo)
            {
                Outlook.ContactItem contactItem = callUi.ContactItem as Outlook.ContactItem;
                if (null == contactItem)
                {
                    // With no stored item, a fresh unsaved contact is built from ContactInfo for
                    // this display only; it is not written back into callUi.
                    contactItem = CreateNewContactItem(callUi.ContactInfo);
                }
                try
                {
                    bool contactItemOccupied = callUi.IsContactItemOccupied;
                    // checkSetting false always displays. checkSetting true displays only an
                    // unoccupied contact for which DisplayCallControlToolBar agrees, given whether
                    // the contact is saved. Example: checkSetting true, contact unoccupied,
                    // setting off skips Display but still activates below.
                    if (!checkSetting || (checkSetting && !contactItemOccupied
                        && DisplayCallControlToolBar(thisAddIn, callControlInfo, callUi.ContactInfo.Saved)))
                    {
                        DebugLog.Instance.Info(System.Reflection.MethodBase.GetCurrentMethod(), callControlInfo,
                            " Display Outlook contact");
                        contactItem.Display(false);
                    }
                    // Activation needs only the unoccupied test, not the toolbar setting, so a
                    // contact can be bound to the call without its window being displayed.
                    if (!checkSetting || (checkSetting && !contactItemOccupied))
                    {
                        //Save CallId into ContactItem.
                        callUi.ContactInfo.CustomEntryId = callControlInfo.CallId;

                        //Activate Call Control 
                        WrappedInspector inspector = thisAddIn.InspectorManager.GetWrappedInspector(contactItem);
                        // Occupied is set only when an inspector wrapper is found, so a failed
                        // lookup leaves the contact free for a later ShowCallUi with checkSetting
                        // true.
                        if (null != inspector)
                        {
                            inspector.ActivateCallControl(callControlInfo);
                            callUi.IsContactItemOccupied = true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // COM failures here are logged only as a warning, and the call stays
                    // registered even if its contact was not shown.
                    ErrorLog.Instance.Warning(System.Reflection.MethodBase.GetCurrentMethod(), ex.Message);
                }
            }
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        public override void ActivateCallUi(object outlookInspector)
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            // Anything other than an inspector whose current item is a ContactItem is ignored.
            Outlook.Inspector inspector = outlookInspector as Outlook.Inspector;
            if (null != inspector)
            {
                Outlook.ContactItem contactItem = inspector.CurrentItem as Outlook.ContactItem;
                if (null != contactItem)
                {
                    try
                    {
                        CallControlInfo callControlInfo = null;
                        // The call id is resolved in up to three steps: first by the item's
                        // EntryID, then for an item with no EntryID by matching the object itself
                        // against CallUiList, and last, below, by comparing the contact's details
                        // with every active call.
                        String callId = GetCallId(contactItem.EntryID);
                        if (String.IsNullOrEmpty(callId)
                            && String.IsNullOrEmpty(contactItem.EntryID))
                        {
                            callId = GetCallId(contactItem);
                        }
                        // The id must also be in the controller's call list; an id that is missing
                        // there leaves callControlInfo null and falls through to the detail match.
                        if (!String.IsNullOrEmpty(callId)
                            && thisAddIn.Controller.CallManager.CallList.Contains(callId))
                        {
                            callControlInfo = thisAddIn.Controller.CallManager.CallList[callId] as CallControlInfo;
                        }
                        if (null == callControlInfo)
                        {
                            // GetCallControlInfoList compares the converted contact with all
                            // active calls, and only the first match is taken.
                            List<CallControlInfo> callControlInfoList = GetCallControlInfoList(thisAddIn.Controller.CallManager.CallList.Values.Cast<CallControlInfo>().ToList(), OutlookContactManager.Convert(contactItem));
                            if (callControlInfoList != null && callControlInfoList.Count > 0)
                            {
                                callControlInfo = callControlInfoList.FirstOrDefault();
                            }
                        }
                        if (null != callControlInfo)
                        {
                            WrappedInspector wrappedInspector = thisAddIn.InspectorManager.GetWrappedInspector(inspector);
                            if (null != wrappedInspector)
                            {
                                // The CallUi is looked up by the id from the first two steps. When
                                // the call was found only by the detail match, that id may be
                                // empty and no CallUi is updated, but the inspector is still
                                // activated.
                                CallUi callUi = GetCallUi(callId);
                                if (null != callUi)
                                {
                                    callUi.ContactInfo.CustomEntryId = callControlInfo.CallId;
                                    callUi.IsContactItemOccupied = true;
                                }
                                //Activate Call Control 
                                wrappedInspector.ActivateCallControl(callControlInfo);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        ErrorLog.Instance.Warning(System.Reflection.MethodBase.GetCurrentMethod(), ex.Message);
                    }
                }
            }
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        #endregion

        #region Protected Methods


        /// <summary>
        /// Only an item that is both occupied and shown is closed. olDiscard drops unsaved changes
        /// without prompting. The result is true only when Close was issued; a failure is logged
        /// and gives false.
        /// </summary>
        protected override bool CloseCallUi(CallUi callUi)
        {
            try
            {
                if (null != callUi
                    && callUi.IsContactItemOccupied
                    && callUi.IsShown)
                {
                    Outlook.ContactItem contactItem = callUi.ContactItem as Outlook.ContactItem;
                    if (null != contactItem)
                    {
                        contactItem.Close(Outlook.OlInspectorClose.olDiscard);
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.Instance.Error(System.Reflection.MethodBase.GetCurrentMethod(), ex.Message, ex);
            }
            return false;
        }

        protected override void RemoveCallUi(string callId, bool disposeContactItem)
        {
            try
            {
                CallUi callUi = GetCallUi(callId);
                if (null != callUi)
                {
                    try
                    {
                        if (null != callUi.ContactItem)
                        {
                            Outlook.ContactItem contactItem = callUi.ContactItem as Outlook.ContactItem;
                            if (null != contactItem)
                            {
                                // Events are unsubscribed before the entry is dropped, whether or
                                // not the COM object is released.
                                UnsubscribeContactItemEvents(callUi);
                                // An occupied item is still bound to an inspector's call control,
                                // so its COM reference is kept; otherwise ReleaseComObject
                                // releases this wrapper's reference.
                                if (disposeContactItem && !callUi.IsContactItemOccupied)
                                {
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(contactItem);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        ErrorLog.Instance.Error(System.Reflection.MethodBase.GetCurrentMethod(), ex.Message, ex);
                    }
                    // Base removal still runs when unsubscribing or releasing failed, because the
                    // inner block catches that failure.
                    base.RemoveCallUi(callId, disposeContactItem);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.Instance.Error(System.Reflection.MethodBase.GetCurrentMethod(), ex.Message, ex);
            }
        }

        #endregion

        #region Private Methods

        ///<summary>
        ///Get Call Id from custom entry id
        ///</summary>
        private string GetCallId(Outlook.ContactItem contactItem)
        {
            string callId = null;
            try
            {
                // Identity test for items without an EntryID. The item's CustomerID is overwritten
                // with a fresh GUID, so a stored item that now reports the same value is this very
                // Outlook item. The original value is put back afterwards.
                string customerId = contactItem.CustomerID;
                contactItem.CustomerID = Guid.NewGuid().ToString();
                // The first matching CallUi supplies the call id through its
                // ContactInfo.CustomEntryId, which ShowCallUi and ActivateCallUi set to the call
                // id.
                foreach (var item in CallUiList)
                {
                    if (null != item.Value)
                    {
                        Outlook.ContactItem ci = item.Value.ContactItem as Outlook.ContactItem;
                        if (null != ci
                            && 0 == string.Compare(ci.CustomerID, contactItem.CustomerID))
                        {
                            callId = item.Value.ContactInfo.CustomEntryId;
                            break;
                        }
                    }
                }
                contactItem.CustomerID = customerId;

            }
            catch (Exception ex)
            {
                ErrorLog.Instance.Error(System.Reflection.MethodBase.GetCurrentMethod(), ex.Message, ex);
            }
            // Null when no stored item matches or an error was logged.
            return callId;
        }

        ///<summary>
        ///Create CallUi infomation
        ///<param name="callControlInfo">CallControlInfo infomation of call</param>
        ///</summary>
        private CallUi CreateCallUi(CallControlInfo callControlInfo)
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            // The CallUi is returned even when the lookups below throw, holding whatever was set
            // before the error.
            CallUi callUi = new CallUi();
            callUi.CallControlInfo = callControlInfo;
            try
            {
                Outlook.ContactItem olContactItem = null;
                //get OutlookContactInfo using caller number
                if (!string.IsNullOrEmpty(callControlInfo.CallerNumber))
                {
                    // Only the first contact matching the caller number is used; further matches
                    // are ignored.
                    callUi.ContactInfo = thisAddIn.OutlookContactManager.GetAllOutlookContactInfoByNumber(callControlInfo.CallerNumber).FirstOrDefault();
                    if (null != callUi.ContactInfo)
                    {
                        //get OutlookContactEntry using OutlookContactInfo 
                        olContactItem = thisAddIn.OutlookContactManager.GetOutlookContactItemByEntryId(callUi.ContactInfo.EntryId) as Outlook.ContactItem;
                    }
                    if (null != olContactItem)
                    {
                        // Every existing CallUi showing the same contact item (EntryID compared
                        // case-insensitively) with the same business number shares state with this
                        // call. The new ContactInfo takes that entry's Displayed, CustomEntryId
                        // and Occupied values and then replaces its ContactInfo, so both calls
                        // hold one object. Example: a second call from a number whose contact is
                        // displayed inherits Displayed = true.
                        foreach (var entry in CallUiList)
                        {
                            Outlook.ContactItem contactItem = entry.Value.ContactItem as Outlook.ContactItem;
                            if (null != contactItem
                                && 0 == string.Compare(contactItem.EntryID, olContactItem.EntryID, StringComparison.OrdinalIgnoreCase))
                            {
                                if (0 == string.Compare(contactItem.BusinessTelephoneNumber, olContactItem.BusinessTelephoneNumber))
                                {
                                    callUi.ContactInfo.Displayed = entry.Value.ContactInfo.Displayed;
                                    callUi.ContactInfo.CustomEntryId = entry.Value.ContactInfo.CustomEntryId;
                                    callUi.ContactInfo.Occupied = entry.Value.ContactInfo.Occupied;
                                    entry.Value.ContactInfo = callUi.ContactInfo;
                                }
                            }
                        }
                    }
                }

                // Reached when the caller number is empty, no contact matches, or the item could
                // not be fetched; the new contact carries only the caller number as business
                // phone.
                if (null == olContactItem)
                {
                    DebugLog.Instance.Info(System.Reflection.MethodBase.GetCurrentMethod(),
                       " Create new Outlook contact");
                    // Outlook contact is not found -> Create new contact.
                    callUi.ContactInfo = new OutlookContactInfo();
                    callUi.ContactInfo.PhoneBusiness = callControlInfo.CallerNumber;
                    olContactItem = CreateNewContactItem(callUi.ContactInfo);
                }
                //Save ContactItem into CallUi.
                callUi.ContactItem = olContactItem;
                // Subscription follows the assignment of ContactItem; RemoveCallUi unsubscribes
                // these events.
                SubscribeContactItemEvents(callUi);
            }
            catch (Exception ex)
            {
                ErrorLog.Instance.Error(System.Reflection.MethodBase.GetCurrentMethod(), ex.Message, ex);
            }
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
            return callUi;
        }

        

        /// <summary>
        /// Creates an unsaved Outlook contact with the business phone from contactInfo and copies
        /// the item's CreationTime back into contactInfo. Returns null when contactInfo is null or
        /// creation fails.
        /// </summary>
        private Outlook.ContactItem CreateNewContactItem(IContactContextMenu contactInfo)
        {
            Outlook.ContactItem contactItem = null;
            try {
                if ( null != contactInfo)
                {
                    contactItem = thisAddIn.Application.CreateItem(Outlook.OlItemType.olContactItem) as Outlook.ContactItem;
                    contactItem.BusinessTelephoneNumber = contactInfo.PhoneBusiness;
                    contactInfo.CreationTime = contactItem.CreationTime;
                }
            }
            catch (Exception ex)
            {
                ErrorLog.Instance.Error(System.Reflection.MethodBase.GetCurrentMethod(), ex.Message, ex);
            }
            return contactItem;
        }
        #endregion
    }
}
