using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Lorvolin.CA.OutlookIntegration2010.Ribbon;
using Lorvolin.CA.OutlookIntegrationCommon.AddIn;
using Lorvolin.CA.OutlookIntegrationCommon.Contact;
using Lorvolin.CA.OutlookIntegrationCommon.Features.Call;
using Lorvolin.CA.OutlookIntegrationCommon.Interface;
using Lorvolin.CA.OutlookIntegrationDataContracts;
using Microsoft.Office.Interop.Outlook;
using Xunit;

namespace Lorvolin.CA.OutlookIntegration2010.Tests
{
    /// <summary>
    /// The contact window of a call (and the main window's retrieve of a call parked there): a call comes
    /// in at the CA server stand-in, the caller's contact opens in the Outlook stand-in with the
    /// Call Control tab driving that call; each call button's click sends its command for that call.
    /// </summary>
    [Collection("AddIn")]
    public class CallUiTests
    {
        private static readonly string[] CallControlFeatures =
        {
            "Call.Control.Status", "Call.Control.Answer", "Call.Control.Redirect", "Call.Control.HangUp", "Call.Control.Hold",
            "Call.Control.Park", "Call.Control.RecordToVM", "Call.Control.TransferToVM", "Call.Control.Memo", "Call.Control.Transfer"
        };

        private readonly AddInFixture fixture;

        public CallUiTests(AddInFixture fixture)
        {
            this.fixture = fixture;
        }

        #region Window

        /// <summary>
        /// A call from Alice's business number opens Alice; ending unanswered closes it.
        /// </summary>
        [Fact]
        public void IncomingCallOpensCallersContactAndUnansweredEndClosesIt()
        {
            string callId = fixture.Incoming("2001");
            InspectorClass window = WaitForWindow(item => item == fixture.Host.Store.Alice);

            fixture.Server.Execute("hangup " + callId);
            Assert.True(fixture.WaitFor(() => !window.IsOpen));
        }

        /// <summary>
        /// A call the server renames keeps its window; ending unanswered under the new id closes it.
        /// </summary>
        [Fact]
        public void RenamedIncomingCallKeepsItsWindow()
        {
            string callId = fixture.Incoming("2003");
            InspectorClass window = WaitForWindow(item => item == fixture.Host.Store.Carol);
            string newCallId = Regex.Match(fixture.Server.Execute("renumber " + callId), @"is now call (\d+)").Groups[1].Value;
            Assert.True(fixture.WaitFor(() => "IncomingRinging" == fixture.Status(newCallId)));

            fixture.Server.Execute("hangup " + newCallId);
            Assert.True(fixture.WaitFor(() => !window.IsOpen));
        }

        /// <summary>
        /// An unknown number opens a new unsaved contact holding it.
        /// </summary>
        [Fact]
        public void UnknownNumberOpensNewContactWithThatNumber()
        {
            string callId = fixture.Incoming("5550199");
            InspectorClass window = WaitForWindow(item => item is ContactItem && ((ContactItem)item).BusinessTelephoneNumber == "5550199");
            Assert.Equal(string.Empty, ((ContactItem)window.CurrentItem).EntryID);

            fixture.Server.Execute("hangup " + callId);
            Assert.True(fixture.WaitFor(() => !window.IsOpen));
        }

        /// <summary>
        /// The settings decide whether a new contact pops up for an unknown caller.
        /// </summary>
        [Fact]
        public void SettingKeepsUnsavedContactClosed()
        {
            fixture.AddIn.Controller.SettingsManager.SetData("PopupUnsavedContact", "false");
            string callId = null;
            try
            {
                int windows = fixture.Host.Application.Inspectors.Count;
                callId = fixture.Incoming("5550288");
                Assert.True(fixture.WaitFor(() => "IncomingRinging" == fixture.Status(callId)));
                Assert.Equal(windows, fixture.Host.Application.Inspectors.Count);
            }
            finally
            {
                fixture.AddIn.Controller.SettingsManager.SetData("PopupUnsavedContact", string.Empty);
                fixture.Server.Execute("hangup " + callId);
                fixture.WaitFor(() => null == fixture.Status(callId));
            }
        }

        /// <summary>
        /// A contact closed while its call rings, then opened by hand, gets the controls
        /// of that call again.
        /// </summary>
        [Fact]
        public void OpeningContactOnLiveCallAttachesControls()
        {
            string callId = fixture.Incoming("2001");
            WaitForWindow(item => item == fixture.Host.Store.Alice);
            fixture.Host.Close();

            fixture.Host.Open(fixture.Host.Store.Alice);
            Click("HangUp", "HangUpCall", callId);
            Assert.True(fixture.WaitFor(() => null == fixture.Status(callId)));
            fixture.Host.Close();
        }

        /// <summary>
        /// With a licence, the status label and each button's visible and enabled state
        /// follow the call.
        /// </summary>
        [Fact]
        public void LicensedControlsFollowCallState()
        {
            FeatureManager.UpdateAvailability(CallControlFeatures, true);
            string callId = null;
            try
            {
                callId = fixture.Incoming("2003");
                WaitForWindow(item => item == fixture.Host.Store.Carol);
                Assert.True(fixture.WaitFor(() => Control("CallStatus").Contains("label=\"Incoming Call\" visible=True enabled=True")));
                Assert.EndsWith("visible=True enabled=True", Control("Answer"));
                Assert.Contains("visible=False", Control("HoldCall"));

                fixture.Host.Click("Answer");
                Assert.True(fixture.WaitFor(() => Control("CallStatus").Contains("label=\"Connected\" visible=True")));
                Assert.Contains("visible=False", Control("Answer"));
                Assert.EndsWith("visible=True enabled=True", Control("HoldCall"));
            }
            finally
            {
                FeatureManager.UpdateAvailability(new string[0], true);
                if (null != callId)
                {
                    fixture.Server.Execute("hangup " + callId);
                    fixture.WaitFor(() => null == fixture.Status(callId));
                }
                fixture.Host.Close();
            }
        }

        #endregion

        #region Buttons

        /// <summary>
        /// Answer and Hang up reach the server for this call; the answered call leaves the
        /// window open, each control listening once for the window's next call; closing it
        /// releases its tabs.
        /// </summary>
        [Fact]
        public void AnswerAndHangUpReachServer()
        {
            int tabs = CallControlTabs();
            string callId = fixture.Incoming("2003");
            InspectorClass window = WaitForWindow(item => item == fixture.Host.Store.Carol);
            Assert.Equal(tabs + 1, CallControlTabs());

            Click("Answer", "AnswerCall", callId);
            Assert.True(fixture.WaitFor(() => "Talking" == fixture.Status(callId)));

            Click("HangUp", "HangUpCall", callId);
            Assert.True(fixture.WaitFor(() => null == fixture.Status(callId)));
            Assert.True(window.IsOpen);
            Delegate[] handlers = ActivateCallControlHandlers(window);
            Assert.Equal(handlers.Length, handlers.Select(handler => handler.Target).Distinct().Count());

            fixture.Host.Close();
            Assert.Equal(tabs, CallControlTabs());
        }

        /// <summary>
        /// Redirect sends the ringing call on; it ends here unanswered, so its window closes.
        /// </summary>
        [Fact]
        public void RedirectReachesServer()
        {
            string callId = fixture.Incoming("2003");
            InspectorClass window = WaitForWindow(item => item == fixture.Host.Store.Carol);
            try
            {
                Click("RedirectCall", "RedirectCall", callId);
                Assert.True(fixture.WaitFor(() => !window.IsOpen));
            }
            finally
            {
                fixture.EndCall(callId);
            }
        }

        /// <summary>
        /// Record to VM turns into Stop as the call's buttons say; Write memo, Hold and
        /// Transfer to VM go out for the answered call.
        /// </summary>
        [Fact]
        public void RecordMemoHoldAndTransferToVMReachServer()
        {
            string callId = Answered("3005");
            try
            {
                Click("RecordToVM", "RecordToVM", callId);
                Assert.True(fixture.WaitFor(() => fixture.Host.Ui(() =>
                    ((CallControlInfo)fixture.AddIn.Controller.CallManager.CallList[callId]).CallControlButton[CallControlButtonType.StopRecordToVM].Visible)));
                Click("RecordToVM", "StopRecordToVM", callId);
                Click("WriteMemo", "WriteMemo", callId);

                Click("HoldCall", "HoldCall", callId);
                Assert.True(fixture.WaitFor(() => "Hold" == fixture.Status(callId)));
                Click("TransferToVM", "TransferToVM", callId);
                Assert.True(fixture.WaitFor(() => null == fixture.Status(callId)));
            }
            finally
            {
                fixture.EndCall(callId);
            }
        }

        /// <summary>
        /// Park parks the answered call, which leaves CallList; the main window's Park
        /// retrieve brings it back talking.
        /// </summary>
        [Fact]
        public void ParkAndRetrieve()
        {
            string callId = Answered("3004");
            try
            {
                Click("ParkCall", "ParkCall", callId);
                Assert.True(fixture.WaitFor(() => null == fixture.Status(callId)));

                fixture.Host.Main();
                int mark = fixture.Mark();
                fixture.Host.Click("ParkRetrieve");
                Assert.True(fixture.WaitForServer(mark, "Talking 3004"));
                callId = Regex.Match(fixture.ServerOutput.Substring(mark), @"call (\d+) Talking 3004").Groups[1].Value;
                Assert.True(fixture.WaitFor(() => "Talking" == fixture.Status(callId)));
            }
            finally
            {
                fixture.EndCall(callId);
            }
        }

        /// <summary>
        /// The transfer combo transfers the window's call and keeps the number in the history.
        /// </summary>
        [Fact]
        public void TransferSendsTheCallAndKeepsTheNumber()
        {
            string callId = Answered("3006");
            try
            {
                int mark = fixture.Mark();
                fixture.Host.Type("TransferCallComboBox", "4006");
                Assert.True(fixture.WaitForServer(mark, "request CallCommand TransferCall callId=" + callId + " number=4006"));
                Assert.True(fixture.WaitFor(() => null == fixture.Status(callId)));
                Assert.Equal("4006", fixture.AddIn.Controller.SettingsManager.GetTransferNumbers().Last());

                // Reading the combo box does not invalidate the ribbon, which Office would answer
                // by reading it again, endlessly.
                string log = Path.Combine(ConfigurationManager.AppSettings["LogFolder"], "Debug.log");
                File.Delete(log);
                Assert.Equal("4006", fixture.Host.Items("TransferCallComboBox").First());
                Assert.DoesNotContain("RibbonItemsManager.Invalidate", File.ReadAllText(log));
            }
            finally
            {
                fixture.EndCall(callId);
            }
        }

        #endregion

        /// <summary>
        /// The open window whose item matches, once it is the current window.
        /// </summary>
        private InspectorClass WaitForWindow(System.Func<object, bool> isItem)
        {
            InspectorClass window = null;
            Assert.True(fixture.WaitFor(() => null != (window = fixture.Host.Window as InspectorClass) && window.IsOpen && isItem(window.CurrentItem)));
            return window;
        }

        /// <summary>
        /// A call from a number no contact holds opens a new contact with it; its Answer answers the call.
        /// </summary>
        private string Answered(string number)
        {
            string callId = fixture.Incoming(number);
            WaitForWindow(item => item is ContactItem && ((ContactItem)item).BusinessTelephoneNumber == number);
            Click("Answer", "AnswerCall", callId);
            Assert.True(fixture.WaitFor(() => "Talking" == fixture.Status(callId)));
            return callId;
        }

        /// <summary>
        /// Clicks the current window's button; the command must reach the server for the call.
        /// </summary>
        private void Click(string tag, string command, string callId)
        {
            int mark = fixture.Mark();
            fixture.Host.Click(tag);
            Assert.True(fixture.WaitForServer(mark, "request CallCommand " + command + " callId=" + callId + " "));
        }

        /// <summary>
        /// The number of Call Control tabs the ribbon holds (one per open contact or mail window).
        /// </summary>
        private int CallControlTabs()
        {
            FieldInfo tabs = typeof(RibbonItemsManager).GetField("wrappedInspectorCollection", BindingFlags.NonPublic | BindingFlags.Instance);
            return fixture.Host.Ui(() => ((IDictionary)tabs.GetValue(fixture.AddIn.RibbonItemsManager)).Count);
        }

        /// <summary>
        /// The handlers of the window's ActivateCallControlRequest (the controls waiting for its call).
        /// </summary>
        private Delegate[] ActivateCallControlHandlers(InspectorClass window)
        {
            FieldInfo tabs = typeof(RibbonItemsManager).GetField("wrappedInspectorCollection", BindingFlags.NonPublic | BindingFlags.Instance);
            FieldInfo request = typeof(Inspector.WrappedInspector).GetField("ActivateCallControlRequest", BindingFlags.NonPublic | BindingFlags.Instance);
            return fixture.Host.Ui(() =>
            {
                Inspector.WrappedInspector wrappedInspector = ((IDictionary)tabs.GetValue(fixture.AddIn.RibbonItemsManager)).Keys
                    .Cast<Inspector.WrappedInspector>().Single(wrapped => wrapped.Inspector == window);
                return ((Delegate)request.GetValue(wrappedInspector)).GetInvocationList();
            });
        }

        /// <summary>
        /// The current window's line for the control with this tag.
        /// </summary>
        private string Control(string tag)
        {
            return fixture.Host.ListControls().FirstOrDefault(line => line.Contains("[" + tag + "]")) ?? string.Empty;
        }
    }

    /// <summary>
    /// The rules of AbstractCallUiManager's call table.
    /// </summary>
    public class CallUiRuleTests
    {
        [Fact]
        public void NullOrUnknownIdFindsNothing()
        {
            TableManager manager = new TableManager();
            manager.Add("1", new CallUi());
            bool displayed = true;

            Assert.Null(manager.Get((string)null));
            Assert.Null(manager.Get("2"));
            Assert.Null(manager.Get((CallControlInfo)null));
            Assert.Null(manager.IdOf(null));
            Assert.Null(manager.IdOf(string.Empty));
            Assert.False(manager.Exists(new CallControlInfo { CallId = "2" }, ref displayed));
            Assert.True(displayed);
            manager.Remove(new CallControlInfo { CallId = "2" });
            Assert.NotNull(manager.Get("1"));
        }

        [Fact]
        public void RenamedCallMovesToItsNewId()
        {
            TableManager manager = new TableManager();
            CallUi callUi = new CallUi { ContactInfo = new OutlookContactInfo { CustomEntryId = "1" } };
            manager.Add("1", callUi);

            Assert.False(manager.Updated(new CallControlInfo { CallId = "2", PreviousCallId = "1" }));
            Assert.False(manager.Updated(new CallControlInfo { CallId = "3", PreviousCallId = "9", IsCallIdChanged = true }));
            Assert.True(manager.Updated(new CallControlInfo { CallId = "2", PreviousCallId = "1", IsCallIdChanged = true }));
            Assert.Null(manager.Get("1"));
            Assert.Same(callUi, manager.Get("2"));
            Assert.Equal("2", callUi.CallControlInfo.CallId);
            Assert.Equal("2", callUi.ContactInfo.CustomEntryId);
        }

        [Fact]
        public void CallerNumberMatchesContactNumbersOnDigits()
        {
            IContactContextMenu contact = new OutlookContactInfo { PhoneBusiness = "(03) 1111-2222", PhoneMobile = "090 3333 4444" };
            CallControlInfo business = new CallControlInfo { CallId = "1", CallerNumber = "0311112222" };
            CallControlInfo mobile = new CallControlInfo { CallId = "2", CallerNumber = "090-3333-4444" };
            CallControlInfo other = new CallControlInfo { CallId = "3", CallerNumber = "0311112223" };
            CallControlInfo hidden = new CallControlInfo { CallId = "4", CallerNumber = string.Empty };

            List<CallControlInfo> matches = new TableManager().Matching(
                new List<CallControlInfo> { business, mobile, other, hidden }, contact);

            Assert.Equal(new[] { business, mobile }, matches);
        }

        [Fact]
        public void CallIdIsFoundByTheContactsEntryIdAndShownFollowsItsWindow()
        {
            ApplicationClass application = new ApplicationClass();
            ContactItemClass contact = (ContactItemClass)application.CreateItem(OlItemType.olContactItem);
            contact.Save();
            TableManager manager = new TableManager();
            CallUi callUi = new CallUi { ContactItem = contact };
            manager.Add("7", callUi);
            manager.Subscribe(callUi);

            Assert.Equal("7", manager.IdOf(contact.EntryID.ToLowerInvariant()));
            contact.Display(false);
            Assert.True(callUi.IsShown);
            callUi.IsContactItemOccupied = true;
            contact.Close(OlInspectorClose.olDiscard);
            Assert.False(callUi.IsShown);
            Assert.False(callUi.IsContactItemOccupied);
        }

        /// <summary>
        /// Opens the base's protected table to the tests.
        /// </summary>
        private class TableManager : AbstractCallUiManager
        {
            public override void Initialize() { }
            public override void Deinitialize() { }
            public override void InitializeCallUi(CallControlInfo callControlInfo) { }
            public override void DeinitializeCallUi(CallControlInfo callControlInfo, bool callAnswered) { }
            public override string GetCallUiName(CallControlInfo callControlInfo) { return null; }
            public override void ShowCallUi(CallControlInfo callControlInfo, bool checkSetting) { }
            public override void ActivateCallUi(object outlookInspector) { }
            protected override bool CloseCallUi(CallUi callUi) { return false; }

            public void Add(string callId, CallUi callUi) { AddCallUi(callId, callUi); }
            public void Remove(CallControlInfo callControlInfo) { RemoveCallUi(callControlInfo, false); }
            public CallUi Get(string callId) { return GetCallUi(callId); }
            public CallUi Get(CallControlInfo callControlInfo) { return GetCallUi(callControlInfo); }
            public string IdOf(string entryId) { return GetCallId(entryId); }
            public bool Exists(CallControlInfo callControlInfo, ref bool displayed) { return IsContactItemExist(callControlInfo, ref displayed); }
            public bool Updated(CallControlInfo callControlInfo) { return IsCallIdUpdated(callControlInfo); }
            public void Subscribe(CallUi callUi) { SubscribeContactItemEvents(callUi); }
            public List<CallControlInfo> Matching(List<CallControlInfo> calls, IContactContextMenu contact) { return GetCallControlInfoList(calls, contact); }
        }
    }
}
