using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Lorvolin.CA.OutlookIntegrationCommon.Features.Call;
using Lorvolin.CA.OutlookIntegrationCommon.Interface;
using Lorvolin.CA.OutlookIntegrationDataContracts;
using Lorvolin.LoggerIF;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace Lorvolin.CA.OutlookIntegrationCommon.AddIn
{
    /// <summary>
    /// Keeps the CallUi of each call by call id and answers the lookups the derived manager needs
    /// to show a caller's contact with call controls.
    /// </summary>
    public abstract class AbstractCallUiManager
    {
        #region Fields

        /// <summary>
        /// Settings key: pop up the contact when the caller is a saved contact.
        /// </summary>
        private const string PopupSavedContactKey = "PopupSavedContact";

        /// <summary>
        /// Settings key: pop up a new contact when the caller is not a saved contact.
        /// </summary>
        private const string PopupUnsavedContactKey = "PopupUnsavedContact";

        private readonly Dictionary<string, CallUi> callUiList = new Dictionary<string, CallUi>();

        #endregion

        #region Properties

        /// <summary>
        /// The CallUi of each call, keyed by call id.
        /// </summary>
        protected Dictionary<string, CallUi> CallUiList
        {
            get { return callUiList; }
        }

        #endregion

        #region Abstract Methods

        public abstract void Initialize();

        public abstract void Deinitialize();

        public abstract void InitializeCallUi(CallControlInfo callControlInfo);

        public abstract void DeinitializeCallUi(CallControlInfo callControlInfo, bool callAnswered);

        public abstract string GetCallUiName(CallControlInfo callControlInfo);

        public abstract void ShowCallUi(CallControlInfo callControlInfo, bool checkSetting);

        public abstract void ActivateCallUi(object outlookInspector);

        protected abstract bool CloseCallUi(CallUi callUi);

        #endregion

        #region Protected Methods

        /// <summary>
        /// Removes the CallUi of the call id from the table. An unknown id changes nothing.
        /// </summary>
        protected virtual void RemoveCallUi(string callId, bool disposeContactItem)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            if (!string.IsNullOrEmpty(callId))
            {
                CallUiList.Remove(callId);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Removes the CallUi of the call through the virtual RemoveCallUi(string, bool).
        /// </summary>
        protected void RemoveCallUi(CallControlInfo callControlInfo, bool disposeContactItem)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            if (null != callControlInfo)
            {
                RemoveCallUi(callControlInfo.CallId, disposeContactItem);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Stores the CallUi under the call id.
        /// </summary>
        protected void AddCallUi(string callId, CallUi callUi)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            CallUiList[callId] = callUi;
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// The CallUi of the call, or null.
        /// </summary>
        protected CallUi GetCallUi(CallControlInfo callControlInfo)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            CallUi callUi = null;
            if (null != callControlInfo)
            {
                callUi = GetCallUi(callControlInfo.CallId);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return callUi;
        }

        /// <summary>
        /// The CallUi of the call id, or null for a null, empty or unknown id.
        /// </summary>
        protected CallUi GetCallUi(string callId)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            CallUi callUi = null;
            if (!string.IsNullOrEmpty(callId))
            {
                CallUiList.TryGetValue(callId, out callUi);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return callUi;
        }

        /// <summary>
        /// The call id whose CallUi holds the contact item with this EntryID, or null. A null or
        /// empty EntryID (an unsaved item) finds nothing.
        /// </summary>
        protected string GetCallId(string entryId)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            string callId = null;
            if (!string.IsNullOrEmpty(entryId))
            {
                foreach (KeyValuePair<string, CallUi> entry in CallUiList)
                {
                    Outlook._ContactItem contactItem = (null != entry.Value) ? entry.Value.ContactItem as Outlook._ContactItem : null;
                    if (null != contactItem
                        && 0 == string.Compare(contactItem.EntryID, entryId, StringComparison.OrdinalIgnoreCase))
                    {
                        callId = entry.Key;
                        break;
                    }
                }
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return callId;
        }

        /// <summary>
        /// True when the call already has a CallUi; displayed then tells whether its contact is
        /// shown.
        /// </summary>
        protected bool IsContactItemExist(CallControlInfo callControlInfo, ref bool displayed)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            bool exist = false;
            CallUi callUi = GetCallUi(callControlInfo);
            if (null != callUi)
            {
                exist = true;
                displayed = callUi.IsShown;
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return exist;
        }

        /// <summary>
        /// When the server renamed the call and the former id has a CallUi, the CallUi is moved to
        /// the new id and takes the new call info; returns true then.
        /// </summary>
        protected bool IsCallIdUpdated(CallControlInfo callControlInfo)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            bool updated = false;
            if (null != callControlInfo && callControlInfo.IsCallIdChanged)
            {
                CallUi callUi = GetCallUi(callControlInfo.PreviousCallId);
                if (null != callUi)
                {
                    CallUiList.Remove(callControlInfo.PreviousCallId);
                    callUi.CallControlInfo = callControlInfo;
                    // The contact keeps the id of the call it shows (see ShowCallUi).
                    if (null != callUi.ContactInfo
                        && 0 == string.Compare(callUi.ContactInfo.CustomEntryId, callControlInfo.PreviousCallId))
                    {
                        callUi.ContactInfo.CustomEntryId = callControlInfo.CallId;
                    }
                    AddCallUi(callControlInfo.CallId, callUi);
                    updated = true;
                }
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return updated;
        }

        /// <summary>
        /// Follows the contact item's Open and Close events in the CallUi.
        /// </summary>
        protected void SubscribeContactItemEvents(CallUi callUi)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            Outlook.ItemEvents_10_Event itemEvents = (null != callUi) ? callUi.ContactItem as Outlook.ItemEvents_10_Event : null;
            if (null != itemEvents)
            {
                itemEvents.Open += new Outlook.ItemEvents_10_OpenEventHandler(callUi.ContactItem_Open);
                itemEvents.Close += new Outlook.ItemEvents_10_CloseEventHandler(callUi.ContactItem_Close);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Stops following the contact item's Open and Close events.
        /// </summary>
        protected void UnsubscribeContactItemEvents(CallUi callUi)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            Outlook.ItemEvents_10_Event itemEvents = (null != callUi) ? callUi.ContactItem as Outlook.ItemEvents_10_Event : null;
            if (null != itemEvents)
            {
                itemEvents.Open -= new Outlook.ItemEvents_10_OpenEventHandler(callUi.ContactItem_Open);
                itemEvents.Close -= new Outlook.ItemEvents_10_CloseEventHandler(callUi.ContactItem_Close);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Whether the settings let the contact pop up for this call: "PopupSavedContact" for a
        /// saved contact, "PopupUnsavedContact" for a new one ("true"/"false", true when not set).
        /// </summary>
        protected bool DisplayCallControlToolBar(Lorvolin.CA.OutlookIntegration2010.ThisAddIn thisAddIn, CallControlInfo callControlInfo, bool saved)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            bool display = false;
            try
            {
                string value = thisAddIn.Controller.SettingsManager.GetData(saved ? PopupSavedContactKey : PopupUnsavedContactKey);
                display = string.IsNullOrEmpty(value)
                    || 0 == string.Compare(value, bool.TrueString, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception e)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), e.Message, e);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return display;
        }

        /// <summary>
        /// The calls whose caller number matches one of the contact's phone numbers; only the
        /// digits are compared.
        /// </summary>
        protected List<CallControlInfo> GetCallControlInfoList(List<CallControlInfo> callControlInfoList, IContactContextMenu contact)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            List<CallControlInfo> result = new List<CallControlInfo>();
            if (null != callControlInfoList && null != contact)
            {
                string[] contactNumbers = new string[]
                {
                    contact.PhoneAssistant, contact.PhoneBusiness, contact.PhoneBusiness2, contact.PhoneCallback,
                    contact.PhoneCar, contact.PhoneCompanyMain, contact.PhoneHome, contact.PhoneHome2,
                    contact.PhoneISDNNumber, contact.PhoneMobile, contact.PhoneOther, contact.PhonePrimary
                }.Select(DigitsOf).Where(number => number.Length > 0).ToArray();

                foreach (CallControlInfo callControlInfo in callControlInfoList)
                {
                    if (null != callControlInfo)
                    {
                        string callerNumber = DigitsOf(callControlInfo.CallerNumber);
                        if (callerNumber.Length > 0 && contactNumbers.Contains(callerNumber))
                        {
                            result.Add(callControlInfo);
                        }
                    }
                }
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return result;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The digits of a phone number ("03-1234 5678" → "0312345678"); empty for null.
        /// </summary>
        private static string DigitsOf(string number)
        {
            return (null == number) ? string.Empty : new string(number.Where(char.IsDigit).ToArray());
        }

        #endregion
    }
}
