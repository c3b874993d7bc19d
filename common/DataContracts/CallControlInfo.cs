using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Lorvolin.CA.OutlookIntegrationDataContracts
{
    /// <summary>
    /// Buttons of the call control tab whose state the CA server reports per call.
    /// </summary>
    [DataContract]
    public enum CallControlButtonType
    {
        [EnumMember] Answer,
        [EnumMember] CallPark,
        [EnumMember] CallStatus,
        [EnumMember] HangUp,
        [EnumMember] Hold,
        [EnumMember] Redirect,
        [EnumMember] RecordToVM,
        [EnumMember] StopRecordToVM,
        [EnumMember] Transfer,
        [EnumMember] TransferToVM,
        [EnumMember] WRITE_MEMO
    }

    /// <summary>
    /// Visible and enabled state of one call control button.
    /// </summary>
    [DataContract]
    public class CallControlButtonState
    {
        public CallControlButtonState(bool visible, bool enabled)
        {
            Visible = visible;
            Enabled = enabled;
        }

        [DataMember]
        public bool Visible { get; set; }

        [DataMember]
        public bool Enabled { get; set; }
    }

    /// <summary>
    /// One call as the CA server reports it: id, status (OutgoingRinging, IncomingRinging,
    /// Talking, Hold, Conferenced, Recall, Idle), the far end's number and the button states.
    /// </summary>
    [DataContract]
    public class CallControlInfo
    {
        public CallControlInfo()
        {
            CallControlButton = new Dictionary<CallControlButtonType, CallControlButtonState>();
        }

        [DataMember]
        public string CallId { get; set; }

        [DataMember]
        public string CallStatus { get; set; }

        [DataMember]
        public string CallerNumber { get; set; }

        /// <summary>
        /// Set when the server renamed the call; PreviousCallId holds the former id.
        /// </summary>
        [DataMember]
        public bool IsCallIdChanged { get; set; }

        [DataMember]
        public string PreviousCallId { get; set; }

        [DataMember]
        public Dictionary<CallControlButtonType, CallControlButtonState> CallControlButton { get; set; }

        /// <summary>
        /// 0 when nothing the ribbon shows differs (status, number and every button state).
        /// </summary>
        public int CompareTo(CallControlInfo other)
        {
            if (null == other)
            {
                return 1;
            }
            int result = string.CompareOrdinal(CallStatus, other.CallStatus);
            if (0 == result)
            {
                result = string.CompareOrdinal(CallerNumber, other.CallerNumber);
            }
            if (0 == result)
            {
                bool same = CallControlButton.Count == other.CallControlButton.Count
                    && CallControlButton.All(button => other.CallControlButton.ContainsKey(button.Key)
                        && other.CallControlButton[button.Key].Visible == button.Value.Visible
                        && other.CallControlButton[button.Key].Enabled == button.Value.Enabled);
                result = same ? 0 : 1;
            }
            return result;
        }

        public override string ToString()
        {
            return string.Format("[CallId={0} CallStatus={1} CallerNumber={2}]", CallId, CallStatus, CallerNumber);
        }
    }
}
