using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Lorvolin.CA.OutlookIntegrationCommon.AddIn;
using Xunit;

namespace Lorvolin.CA.OutlookIntegration2010.Tests
{
    /// <summary>
    /// The CA link: the main window's actions reach the CA server stand-in as
    /// requests, and its updates come back into CallList, the login state and the captions.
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
        /// A dialed number reaches the server; CallList follows ringing, talking, idle; the
        /// number heads the dropdown.
        /// </summary>
        [Fact]
        public void DialReachesServerAndCallListFollowsTheCall()
        {
            fixture.Host.Main();
            string id = Dial("3001");
            try
            {
                Assert.Equal("OutgoingRinging", fixture.Status(id));
                Assert.Equal("3001", fixture.Host.Items("CallComboBox").First());

                fixture.Server.Execute("answer " + id);
                Assert.True(fixture.WaitFor(() => fixture.Status(id) == "Talking"));
            }
            finally
            {
                fixture.Server.Execute("hangup " + id);
            }
            Assert.True(fixture.WaitFor(() => null == fixture.Status(id)));
        }

        /// <summary>
        /// The main window's Answer answers the ringing incoming call.
        /// </summary>
        [Fact]
        public void AnswerAnswersTheRingingCall()
        {
            string id = fixture.Incoming("3002");
            try
            {
                Assert.True(fixture.WaitFor(() => fixture.Status(id) == "IncomingRinging"));
                int mark = fixture.Mark();
                fixture.Host.Main();
                fixture.Host.Click("Answer");
                Assert.True(fixture.WaitForServer(mark, "request CallCommand AnswerCall callId=" + id + " "));
                Assert.True(fixture.WaitFor(() => fixture.Status(id) == "Talking"));
            }
            finally
            {
                fixture.EndCall(id);
            }
        }

        /// <summary>
        /// The main window's Hang up ends the current call.
        /// </summary>
        [Fact]
        public void HangUpEndsTheCurrentCall()
        {
            fixture.Host.Main();
            string id = Dial("3003");
            int mark = fixture.Mark();
            fixture.Host.Click("HangUp");
            Assert.True(fixture.WaitForServer(mark, "request CallCommand HangUpCall callId=" + id + " "));
            Assert.True(fixture.WaitFor(() => null == fixture.Status(id)));
        }

        /// <summary>
        /// Call history asks the server to show its history.
        /// </summary>
        [Fact]
        public void CallHistoryIsShownByTheServer()
        {
            int mark = fixture.Mark();
            fixture.Host.Main();
            fixture.Host.Click("CallHistory");
            Assert.True(fixture.WaitForServer(mark, "request ShowCallHistory"));
        }

        /// <summary>
        /// A language change reported by the server turns the captions Japanese.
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
        /// Log-out empties the dial dropdown; log-in brings the history back.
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
        /// Dials from the main window; returns the call id the server gave.
        /// </summary>
        private string Dial(string number)
        {
            int mark = fixture.Mark();
            fixture.Host.Type("CallComboBox", number);
            Assert.True(fixture.WaitForServer(mark, "OutgoingRinging " + number));
            string id = Regex.Match(fixture.ServerOutput.Substring(mark), @"call (\d+) OutgoingRinging " + number).Groups[1].Value;
            Assert.True(fixture.WaitFor(() => null != fixture.Status(id)));
            return id;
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
        /// Histories and saved values survive a new SettingsManager; an unset value is empty.
        /// </summary>
        [Fact]
        public void SettingsSurviveARestart()
        {
            SettingsManager settings = new SettingsManager(folder);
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
