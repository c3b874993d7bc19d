// Stand-in for the phone system's client service (the CA server): not the real server. It hosts
// ICAService on a loopback address, keeps a small call table and sends the updates that follow
// from the requests it gets and from what its operator types (the far end's side).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Text;
using Lorvolin.CA.OutlookIntegrationDataContracts;

namespace Lorvolin.CA.CAServerStandIn
{
    /// <summary>
    /// The CA server stand-in. Every request is printed; every change of the call table is
    /// printed and sent to the logged-in clients as CallStateChanged. The licence answer always
    /// refuses (no licensed feature).
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class CAServer : ICAService
    {
        #region Types

        /// <summary>
        /// One call of the table.
        /// </summary>
        private class Call
        {
            public string Id;
            public string Status;
            public string Number;
            public bool Incoming;
            public bool Answered;
            public bool Recording;
        }

        #endregion

        #region Fields

        private static readonly List<string> PresenceStates = new List<string> { "Available", "Busy", "Away", "Offline" };

        [ThreadStatic]
        private static StringBuilder capture;

        private readonly string address;
        private readonly TextWriter output;
        private readonly object lockObject = new object();
        /// <summary>
        /// Logged-in clients by session id.
        /// </summary>
        private readonly Dictionary<string, ICAServiceCallback> clients = new Dictionary<string, ICAServiceCallback>();
        private readonly List<Call> calls = new List<Call>();
        private readonly List<string> parkedNumbers = new List<string>();
        private readonly List<string> history = new List<string>();
        private readonly Dictionary<string, string> colleagues = new Dictionary<string, string>();
        private ServiceHost host;
        private string ownPresence = "Available";
        private int lastCallId;

        #endregion

        #region Constructor

        public CAServer(string address, TextWriter output)
        {
            this.address = address;
            this.output = output;
        }

        #endregion

        #region Start, stop and operator commands

        /// <summary>
        /// Hosts the service on the address (net.tcp, no security).
        /// </summary>
        public void Start()
        {
            host = new ServiceHost(this);
            host.AddServiceEndpoint(typeof(ICAService), new NetTcpBinding(SecurityMode.None), address);
            host.Open();
        }

        public void Stop()
        {
            if (null != host)
            {
                try
                {
                    host.Close(TimeSpan.FromSeconds(5));
                }
                catch (Exception e)
                {
                    Print("stop: " + e.Message);
                    host.Abort();
                }
                host = null;
            }
        }

        /// <summary>
        /// One operator command (the far end's side); returns what it printed.
        /// </summary>
        public string Execute(string commandLine)
        {
            capture = new StringBuilder();
            try
            {
                string[] words = (commandLine ?? string.Empty).Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                string argument = words.Length > 1 ? words[1] : string.Empty;
                lock (lockObject)
                {
                    switch (words.Length > 0 ? words[0].ToLowerInvariant() : string.Empty)
                    {
                        case "":
                            break;
                        case "incoming":
                            if (string.IsNullOrEmpty(argument))
                            {
                                Print("usage: incoming <number>");
                            }
                            else
                            {
                                SendCall(NewCall("IncomingRinging", argument, true));
                            }
                            break;
                        case "answer":
                            FarEndAnswers(argument);
                            break;
                        case "hangup":
                            FarEndHangsUp(argument);
                            break;
                        case "renumber":
                            Renumber(argument);
                            break;
                        case "presence":
                            if (words.Length < 3)
                            {
                                Print("usage: presence <colleague> <state>");
                            }
                            else
                            {
                                colleagues[argument] = words[2];
                                Print("presence " + argument + " " + words[2]);
                                SendToClients(client => client.PresenceChanged(argument, words[2]));
                            }
                            break;
                        case "language":
                            if (string.IsNullOrEmpty(argument))
                            {
                                Print("usage: language <en|ja>");
                            }
                            else
                            {
                                Print("language " + argument);
                                SendToClients(client => client.LanguageChanged(argument));
                            }
                            break;
                        case "name":
                            if (string.IsNullOrEmpty(argument))
                            {
                                Print("usage: name <number>");
                            }
                            else
                            {
                                Print("asking the name of " + argument);
                                SendToClients(client => client.GetOutlookContactName(argument));
                            }
                            break;
                        case "names":
                            List<string> numbers = words.Skip(1).ToList();
                            Print("asking the names of " + string.Join(" ", numbers));
                            SendToClients(client => client.GetOutlookContactNameList(numbers));
                            break;
                        case "calls":
                            PrintCalls();
                            break;
                        case "help":
                            PrintHelp();
                            break;
                        default:
                            Print("unknown command: " + words[0] + " (help lists the commands)");
                            break;
                    }
                }
                return capture.ToString();
            }
            finally
            {
                capture = null;
            }
        }

        #endregion

        #region ICAService

        public void Login(string userName)
        {
            ICAServiceCallback client = OperationContext.Current.GetCallbackChannel<ICAServiceCallback>();
            string sessionId = OperationContext.Current.SessionId;
            lock (lockObject)
            {
                Print("request Login " + userName);
                clients[sessionId] = client;
                // The licence is always refused: no licensed feature.
                Print("Log In " + userName + " (licence: none)");
                Send(client, c => c.LoginStatusChanged("Log In", new List<string>()));
                Send(client, c => c.PresenceStatesChanged(PresenceStates.ToList(), ownPresence));
                foreach (KeyValuePair<string, string> colleague in colleagues.ToList())
                {
                    Send(client, c => c.PresenceChanged(colleague.Key, colleague.Value));
                }
            }
        }

        public void Logout()
        {
            ICAServiceCallback client = OperationContext.Current.GetCallbackChannel<ICAServiceCallback>();
            string sessionId = OperationContext.Current.SessionId;
            lock (lockObject)
            {
                Print("request Logout");
                Send(client, c => c.LoginStatusChanged("Log Out", new List<string>()));
                clients.Remove(sessionId);
            }
        }

        public void CallCommand(string command, string callId, string number)
        {
            lock (lockObject)
            {
                Print(string.Format("request CallCommand {0} callId={1} number={2}", command, callId, number));
                if (command == "MakeCall")
                {
                    SendCall(NewCall("OutgoingRinging", number, false));
                    return;
                }
                if (command == "ParkRetrieve")
                {
                    if (parkedNumbers.Count == 0)
                    {
                        Print("no parked call");
                    }
                    else
                    {
                        string parked = parkedNumbers[parkedNumbers.Count - 1];
                        parkedNumbers.RemoveAt(parkedNumbers.Count - 1);
                        Call retrieved = NewCall("Talking", parked, false);
                        retrieved.Answered = true;
                        SendCall(retrieved);
                    }
                    return;
                }
                Call call = calls.FirstOrDefault(c => c.Id == callId);
                if (null == call)
                {
                    Print("no call " + callId);
                    return;
                }
                switch (command)
                {
                    case "AnswerCall":
                        SetStatus(call, "Talking");
                        break;
                    case "HangUpCall":
                    case "RedirectCall":
                    case "TransferToVM":
                        SetStatus(call, "Idle");
                        break;
                    case "TransferCall":
                        Print("transferred " + call.Number + " to " + number);
                        SetStatus(call, "Idle");
                        break;
                    case "HoldCall":
                        SetStatus(call, call.Status == "Hold" ? "Talking" : "Hold");
                        break;
                    case "ParkCall":
                        parkedNumbers.Add(call.Number);
                        Print("parked " + call.Number);
                        SetStatus(call, "Idle");
                        break;
                    case "RecordToVM":
                    case "StopRecordToVM":
                        call.Recording = command == "RecordToVM";
                        Print((call.Recording ? "recording call " : "stopped recording call ") + call.Id);
                        SendCall(call);
                        break;
                    case "WriteMemo":
                        Print("memo for call " + call.Id + " " + call.Number);
                        break;
                    default:
                        Print("unknown call command " + command);
                        break;
                }
            }
        }

        public void ShowCallHistory()
        {
            lock (lockObject)
            {
                Print("request ShowCallHistory");
                Print("call history:" + (history.Count == 0 ? " (empty)" : string.Empty));
                foreach (string entry in history)
                {
                    Print("  " + entry);
                }
            }
        }

        public void PlayVoiceMessage(string fileName)
        {
            Print("request PlayVoiceMessage " + fileName);
            Print("playing " + fileName + " on the user's phone");
        }

        public void SetPresence(string presenceState)
        {
            lock (lockObject)
            {
                Print("request SetPresence " + presenceState);
                ownPresence = presenceState;
                SendToClients(client => client.PresenceStatesChanged(PresenceStates.ToList(), ownPresence));
            }
        }

        public void GetOutlookContactNameResponse(string callerNumber, string name)
        {
            Print("request GetOutlookContactNameResponse");
            Print("name " + callerNumber + " = " + name);
        }

        public void GetOutlookContactNameListResponse(Dictionary<string, string> names)
        {
            Print("request GetOutlookContactNameListResponse");
            foreach (KeyValuePair<string, string> name in names ?? new Dictionary<string, string>())
            {
                Print("name " + name.Key + " = " + name.Value);
            }
        }

        #endregion

        #region Call table

        private Call NewCall(string status, string number, bool incoming)
        {
            lastCallId++;
            Call call = new Call { Id = lastCallId.ToString(), Status = status, Number = number ?? string.Empty, Incoming = incoming };
            calls.Add(call);
            return call;
        }

        /// <summary>
        /// The far end answers an outgoing call (the given one, else the newest ringing one).
        /// </summary>
        private void FarEndAnswers(string callId)
        {
            Call call = calls.LastOrDefault(c => (string.IsNullOrEmpty(callId) || c.Id == callId) && c.Status == "OutgoingRinging");
            if (null == call)
            {
                Print("no ringing outgoing call " + callId);
                return;
            }
            SetStatus(call, "Talking");
        }

        /// <summary>
        /// The far end hangs up (the given call, else the newest one).
        /// </summary>
        private void FarEndHangsUp(string callId)
        {
            Call call = calls.LastOrDefault(c => string.IsNullOrEmpty(callId) || c.Id == callId);
            if (null == call)
            {
                Print("no call " + callId);
                return;
            }
            SetStatus(call, "Idle");
        }

        /// <summary>
        /// The system gives a call a new id (the given call, else the newest one), as a transfer
        /// between lines does; the update names the former id.
        /// </summary>
        private void Renumber(string callId)
        {
            Call call = calls.LastOrDefault(c => string.IsNullOrEmpty(callId) || c.Id == callId);
            if (null == call)
            {
                Print("no call " + callId);
                return;
            }
            string previousCallId = call.Id;
            lastCallId++;
            call.Id = lastCallId.ToString();
            Print("call " + previousCallId + " is now call " + call.Id);
            SendCall(call, previousCallId);
        }

        /// <summary>
        /// Changes a call's status and sends it; an Idle call leaves the table for the history.
        /// </summary>
        private void SetStatus(Call call, string status)
        {
            call.Status = status;
            if (status == "Talking")
            {
                call.Answered = true;
            }
            if (status == "Idle")
            {
                calls.Remove(call);
                history.Add(string.Format("{0} {1} {2} {3}", call.Id, call.Incoming ? "from" : "to", call.Number,
                    call.Answered ? "talked" : "not answered"));
            }
            SendCall(call);
        }

        private void SendCall(Call call, string previousCallId = null)
        {
            Print(string.Format("call {0} {1} {2}{3}", call.Id, call.Status, call.Number, call.Recording ? " recording" : string.Empty));
            CallControlInfo info = new CallControlInfo
            {
                CallId = call.Id,
                CallStatus = call.Status,
                CallerNumber = call.Number,
                IsCallIdChanged = null != previousCallId,
                PreviousCallId = previousCallId,
                CallControlButton = Buttons(call)
            };
            SendToClients(client => client.CallStateChanged(info));
        }

        /// <summary>
        /// The buttons a call in its state offers (visible and enabled); all others hidden.
        /// </summary>
        private static Dictionary<CallControlButtonType, CallControlButtonState> Buttons(Call call)
        {
            List<CallControlButtonType> offered = new List<CallControlButtonType>();
            switch (call.Status)
            {
                case "OutgoingRinging":
                    offered.Add(CallControlButtonType.HangUp);
                    break;
                case "IncomingRinging":
                    offered.AddRange(new[] { CallControlButtonType.Answer, CallControlButtonType.Redirect, CallControlButtonType.HangUp });
                    break;
                case "Talking":
                    offered.AddRange(new[] { CallControlButtonType.HangUp, CallControlButtonType.Hold, CallControlButtonType.CallPark,
                        CallControlButtonType.Transfer, CallControlButtonType.TransferToVM, CallControlButtonType.WRITE_MEMO,
                        call.Recording ? CallControlButtonType.StopRecordToVM : CallControlButtonType.RecordToVM });
                    break;
                case "Hold":
                    offered.AddRange(new[] { CallControlButtonType.Hold, CallControlButtonType.HangUp, CallControlButtonType.Transfer,
                        CallControlButtonType.TransferToVM });
                    break;
            }
            if (call.Status != "Idle")
            {
                offered.Add(CallControlButtonType.CallStatus);
            }
            Dictionary<CallControlButtonType, CallControlButtonState> buttons = new Dictionary<CallControlButtonType, CallControlButtonState>();
            foreach (CallControlButtonType type in Enum.GetValues(typeof(CallControlButtonType)))
            {
                bool on = offered.Contains(type);
                buttons[type] = new CallControlButtonState(on, on);
            }
            return buttons;
        }

        #endregion

        #region Output and clients

        private void Print(string line)
        {
            lock (output)
            {
                output.WriteLine(line);
                output.Flush();
            }
            if (null != capture)
            {
                capture.AppendLine(line);
            }
        }

        private void PrintCalls()
        {
            Print("calls:" + (calls.Count == 0 ? " (none)" : string.Empty));
            foreach (Call call in calls)
            {
                Print(string.Format("  {0} {1} {2} {3}{4}", call.Id, call.Status, call.Incoming ? "from" : "to", call.Number,
                    call.Recording ? " recording" : string.Empty));
            }
            if (parkedNumbers.Count > 0)
            {
                Print("parked: " + string.Join(" ", parkedNumbers));
            }
        }

        private void PrintHelp()
        {
            Print("incoming <number>            a call from <number> rings at the user");
            Print("answer [callId]              the far end answers an outgoing call");
            Print("hangup [callId]              the far end hangs up");
            Print("renumber [callId]            the system gives the call a new id");
            Print("presence <colleague> <state> a colleague's presence changes");
            Print("language <en|ja>             the language changes");
            Print("name <number>                asks the add-in for the contact name");
            Print("names <n1> <n2> ...          asks the add-in for several names");
            Print("calls                        prints the call table");
            Print("quit                         stops the stand-in");
        }

        private void SendToClients(Action<ICAServiceCallback> send)
        {
            foreach (ICAServiceCallback client in clients.Values.ToList())
            {
                Send(client, send);
            }
        }

        /// <summary>
        /// Sends to one client; a client that cannot be reached is dropped.
        /// </summary>
        private void Send(ICAServiceCallback client, Action<ICAServiceCallback> send)
        {
            try
            {
                send(client);
            }
            catch (Exception e)
            {
                Print("client dropped: " + e.Message);
                foreach (string sessionId in clients.Where(pair => pair.Value == client).Select(pair => pair.Key).ToList())
                {
                    clients.Remove(sessionId);
                }
            }
        }

        #endregion
    }
}
