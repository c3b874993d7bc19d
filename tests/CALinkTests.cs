using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Lorvolin.CA.OutlookIntegrationCommon.AddIn;
using Lorvolin.CA.OutlookIntegrationDataContracts;
using Microsoft.Office.Interop.Outlook;
using Xunit;

namespace Lorvolin.CA.OutlookIntegration2010.Tests
{
    /// <summary>
    /// The CA link (E1-E5, I3, I4, A1, A3, M1 on the phone): ribbon actions reach the CA server
    /// stand-in as requests, and its updates come back into CallList, the login state and the captions.
    /// </summary>
    [Collection("AddIn")]
    public class CALinkTests
    {
        private readonly AddInFixture fixture;

        public CALinkTests(AddInFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// A1: connected and logged in at startup; the stand-in's licence lists nothing.
        /// </summary>
        [Fact]
        public void StartupConnectsAndLogsIn()
        {
            Assert.Contains("request Login ", fixture.ServerOutput);
            Assert.Equal("Log In", fixture.AddIn.Controller.AccountManager.LoginStatus);
            Assert.Equal("Available", fixture.Host.Ui(() => fixture.AddIn.Controller.AccountManager.PresenceState));
            Assert.False(FeatureManager.CheckSupported("Call.Outgoing"));
        }

        /// <summary>
        /// E1: a dialed number reaches the server; CallList follows ringing, talking, idle; the
        /// number heads the dropdown.
        /// </summary>
        [Fact]
        public void DialReachesServerAndCallListFollowsTheCall()
        {
            fixture.Host.Main();
            string id = Dial("3001");
            try
            {
                Assert.Equal("OutgoingRinging", Status(id));
                Assert.Equal("3001", fixture.Host.Items("CallComboBox").First());

                fixture.Server.Execute("answer " + id);
                Assert.True(fixture.WaitFor(() => Status(id) == "Talking"));
            }
            finally
            {
                fixture.Server.Execute("hangup " + id);
            }
            Assert.True(fixture.WaitFor(() => null == Status(id)));
        }

        /// <summary>
        /// E2: the main window's Answer answers the ringing incoming call.
        /// </summary>
        [Fact]
        public void AnswerAnswersTheRingingCall()
        {
            string id = Incoming("3002");
            try
            {
                Assert.True(fixture.WaitFor(() => Status(id) == "IncomingRinging"));
                int mark = fixture.Mark();
                fixture.Host.Main();
                fixture.Host.Click("Answer");
                Assert.True(fixture.WaitForServer(mark, "request CallCommand AnswerCall callId=" + id + " "));
                Assert.True(fixture.WaitFor(() => Status(id) == "Talking"));
            }
            finally
            {
                EndCall(id);
            }
        }

        /// <summary>
        /// E3: the main window's Hang up ends the current call.
        /// </summary>
        [Fact]
        public void HangUpEndsTheCurrentCall()
        {
            fixture.Host.Main();
            string id = Dial("3003");
            int mark = fixture.Mark();
            fixture.Host.Click("HangUp");
            Assert.True(fixture.WaitForServer(mark, "request CallCommand HangUpCall callId=" + id + " "));
            Assert.True(fixture.WaitFor(() => null == Status(id)));
        }

        /// <summary>
        /// E4: a parked call leaves CallList; Park retrieve brings it back talking under a new id.
        /// </summary>
        [Fact]
        public void ParkAndRetrieve()
        {
            fixture.Host.Main();
            string id = Dial("3004");
            fixture.Server.Execute("answer " + id);
            Assert.True(fixture.WaitFor(() => Status(id) == "Talking"));

            fixture.Host.Ui(() => fixture.AddIn.Controller.CallManager.ParkCall(id));
            Assert.True(fixture.WaitFor(() => null == Status(id)));

            int mark = fixture.Mark();
            fixture.Host.Click("ParkRetrieve");
            Assert.True(fixture.WaitForServer(mark, "Talking 3004"));
            string retrieved = Regex.Match(fixture.ServerOutput.Substring(mark), @"call (\d+) Talking 3004").Groups[1].Value;
            Assert.NotEqual(id, retrieved);
            Assert.True(fixture.WaitFor(() => Status(retrieved) == "Talking"));
            EndCall(retrieved);
        }

        /// <summary>
        /// E5: Call history asks the server to show its history.
        /// </summary>
        [Fact]
        public void CallHistoryIsShownByTheServer()
        {
            int mark = fixture.Mark();
            fixture.Host.Main();
            fixture.Host.Click("CallHistory");
            Assert.True(fixture.WaitForServer(mark, "request ShowCallHistory"));
            Assert.True(fixture.WaitForServer(mark, "call history:"));
        }

        /// <summary>
        /// I3: the contact window's commands go out for its call; Record to VM turns into Stop
        /// as the call's buttons say.
        /// </summary>
        [Fact]
        public void CallWindowCommandsReachTheServer()
        {
            string id = AnsweredInContactWindow("3005");
            try
            {
                int mark = fixture.Mark();
                fixture.Host.Click("RecordToVM");
                Assert.True(fixture.WaitForServer(mark, "request CallCommand RecordToVM callId=" + id));
                Assert.True(fixture.WaitFor(() => fixture.Host.Ui(() =>
                    ((CallControlInfo)fixture.AddIn.Controller.CallManager.CallList[id]).CallControlButton[CallControlButtonType.StopRecordToVM].Visible)));

                mark = fixture.Mark();
                fixture.Host.Click("RecordToVM");
                Assert.True(fixture.WaitForServer(mark, "request CallCommand StopRecordToVM callId=" + id));

                mark = fixture.Mark();
                fixture.Host.Click("WriteMemo");
                Assert.True(fixture.WaitForServer(mark, "memo for call " + id));

                mark = fixture.Mark();
                fixture.Host.Click("HangUp");
                Assert.True(fixture.WaitForServer(mark, "request CallCommand HangUpCall callId=" + id));
                Assert.True(fixture.WaitFor(() => null == Status(id)));
            }
            finally
            {
                EndCall(id);
            }
        }

        /// <summary>
        /// I4: the transfer combo transfers the window's call and keeps the number in the history.
        /// </summary>
        [Fact]
        public void TransferSendsTheCallAndKeepsTheNumber()
        {
            string id = AnsweredInContactWindow("3006");
            try
            {
                int mark = fixture.Mark();
                fixture.Host.Type("TransferCallComboBox", "4006");
                Assert.True(fixture.WaitForServer(mark, "request CallCommand TransferCall callId=" + id + " number=4006"));
                Assert.True(fixture.WaitFor(() => null == Status(id)));
                Assert.Equal("4006", fixture.AddIn.Controller.SettingsManager.GetTransferNumbers().Last());
                Assert.Equal("4006", fixture.Host.Items("TransferCallComboBox").First());
            }
            finally
            {
                EndCall(id);
            }
        }

        /// <summary>
        /// A3: a language change reported by the server turns the captions Japanese.
        /// </summary>
        [Fact]
        public void ServerLanguageChangeTurnsCaptionsJapanese()
        {
            try
            {
                fixture.Server.Execute("language ja");
                Assert.True(fixture.WaitFor(() => AnswerLine().Contains("label=\"応答\"")));
            }
            finally
            {
                fixture.Server.Execute("language en");
                fixture.WaitFor(() => AnswerLine().Contains("label=\"Answer\""));
            }
        }

        /// <summary>
        /// Log-out empties the dial dropdown (the mended slip); log-in brings the history back.
        /// </summary>
        [Fact]
        public void LogOutEmptiesTheDialDropdown()
        {
            fixture.Host.Main();
            fixture.Host.Ui(() => fixture.AddIn.Controller.SettingsManager.UpdateDialedNumber("3007"));
            try
            {
                fixture.Host.Ui(() => fixture.AddIn.Controller.AccountManager.Logout());
                Assert.True(fixture.WaitFor(() => fixture.AddIn.Controller.AccountManager.LoginStatus == "Log Out"));
                Assert.True(fixture.WaitFor(() => !fixture.Host.Items("CallComboBox").Any()));
            }
            finally
            {
                fixture.Host.Ui(() => fixture.AddIn.Controller.AccountManager.Login("tester"));
            }
            Assert.True(fixture.WaitFor(() => fixture.AddIn.Controller.AccountManager.LoginStatus == "Log In"));
            Assert.True(fixture.WaitFor(() => fixture.Host.Items("CallComboBox").FirstOrDefault() == "3007"));
        }

        /// <summary>
        /// M1: a voice message plays on the phone through the server.
        /// </summary>
        [Fact]
        public void VoiceMessagePlaysOnThePhone()
        {
            try
            {
                fixture.Host.Open(fixture.Host.Store.VoiceMail);
                string item = Assert.Single(fixture.Host.Menu("PlayBackWithPhoneWithMenu"));
                Assert.StartsWith("1: \"voice_0001.wav\"", item);
                int mark = fixture.Mark();
                fixture.Host.MenuItem(1);
                Assert.True(fixture.WaitForServer(mark, "request PlayVoiceMessage voice_0001.wav"));
            }
            finally
            {
                fixture.Host.Close();
            }
        }

        /// <summary>
        /// Dials from the main window; returns the call id the server gave.
        /// </summary>
        private string Dial(string number)
        {
            int mark = fixture.Mark();
            fixture.Host.Type("CallComboBox", number);
            Assert.True(fixture.WaitForServer(mark, "OutgoingRinging " + number));
            string id = Regex.Match(fixture.ServerOutput.Substring(mark), @"call (\d+) OutgoingRinging " + number).Groups[1].Value;
            Assert.True(fixture.WaitFor(() => null != Status(id)));
            return id;
        }

        private string Incoming(string number)
        {
            return Regex.Match(fixture.Server.Execute("incoming " + number), @"call (\d+) IncomingRinging").Groups[1].Value;
        }

        /// <summary>
        /// A call comes in, its contact window opens and its Answer answers it.
        /// </summary>
        private string AnsweredInContactWindow(string number)
        {
            string id = Incoming(number);
            Assert.True(fixture.WaitFor(() => fixture.Host.Window is Microsoft.Office.Interop.Outlook.Inspector));
            fixture.Host.Click("Answer");
            Assert.True(fixture.WaitFor(() => Status(id) == "Talking"));
            return id;
        }

        /// <summary>
        /// Ends the call if it is still live and closes the contact windows.
        /// </summary>
        private void EndCall(string id)
        {
            if (null != Status(id))
            {
                fixture.Server.Execute("hangup " + id);
                fixture.WaitFor(() => null == Status(id));
            }
            fixture.Host.Ui(() =>
            {
                foreach (Microsoft.Office.Interop.Outlook.Inspector inspector in fixture.Host.Application.Inspectors.Cast<Microsoft.Office.Interop.Outlook.Inspector>().ToList())
                {
                    inspector.Close(OlInspectorClose.olDiscard);
                }
            });
            fixture.Host.Main();
        }

        /// <summary>
        /// The call's status in the add-in's CallList, or null when it is not live.
        /// </summary>
        private string Status(string callId)
        {
            return fixture.Host.Ui(() =>
            {
                CallControlInfo info = fixture.AddIn.Controller.CallManager.CallList[callId] as CallControlInfo;
                return null != info ? info.CallStatus : null;
            });
        }

        private string AnswerLine()
        {
            fixture.Host.Main();
            return fixture.Host.ListControls().Single(line => line.Contains("[Answer]"));
        }
    }

    /// <summary>
    /// The settings file's history rules.
    /// </summary>
    public class SettingsHistoryTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "SettingsHistoryTests" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// Oldest first, a re-dialed number moves to the newest end, at most HistoryLimit kept, and
        /// DialedNumbersUpdated carries the new list.
        /// </summary>
        [Fact]
        public void DialedHistoryIsBoundedWithoutDuplicatesOldestFirst()
        {
            SettingsManager settings = new SettingsManager(folder);
            System.Collections.Generic.List<string> raised = null;
            SettingsManager.UpdateDialedNumbersEventHandler handler = numbers => raised = numbers;
            SettingsManager.DialedNumbersUpdated += handler;
            try
            {
                for (int number = 1; number <= SettingsManager.HistoryLimit + 2; number++)
                {
                    settings.UpdateDialedNumber(number.ToString());
                }
                settings.UpdateDialedNumber("5");
            }
            finally
            {
                SettingsManager.DialedNumbersUpdated -= handler;
            }
            string[] expected = { "3", "4", "6", "7", "8", "9", "10", "11", "12", "5" };
            Assert.Equal(expected, settings.GetDialedNumbers());
            Assert.Equal(expected, raised);
        }

        /// <summary>
        /// Histories and saved values survive a new SettingsManager; unset values have defaults.
        /// </summary>
        [Fact]
        public void SettingsSurviveARestart()
        {
            SettingsManager settings = new SettingsManager(folder);
            Assert.Equal(string.Empty, settings.GetData("Orientation"));
            settings.UpdateTransferNumber("200");
            settings.UpdateTransferNumber("100");
            settings.UpdateTransferNumber("200");
            settings.SetData("Orientation", "Left");
            settings.SetData("WebMCUrl", "http://127.0.0.1:8080/");
            settings.Save();

            SettingsManager restarted = new SettingsManager(folder);
            Assert.Equal(new[] { "100", "200" }, restarted.GetTransferNumbers());
            Assert.Equal("Left", restarted.GetData("Orientation"));
            Assert.Equal("http://127.0.0.1:8080/", restarted.GetWebMCUrl);
            Assert.Equal(string.Empty, restarted.GetData("Unknown"));
        }
    }
}
