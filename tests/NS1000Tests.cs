using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Lorvolin.CA.OutlookIntegration2010.AddIn;
using Lorvolin.CA.OutlookIntegrationCommon.Common;
using Lorvolin.CA.OutlookIntegrationCommon.Features.NS1000;
using Microsoft.Office.Interop.Outlook;
using Xunit;

namespace Lorvolin.CA.OutlookIntegration2010.Tests
{
    /// <summary>
    /// The read-mail tab (M1) and the contact window's Hold and Transfer to VM (I3). Clicks that
    /// end in the shell are tested up to the hand-over: without an opener the add-in shows a modal
    /// error box, which would block the test.
    /// </summary>
    [Collection("AddIn")]
    public class NS1000Tests
    {
        private readonly AddInFixture fixture;

        public NS1000Tests(AddInFixture fixture)
        {
            this.fixture = fixture;
        }

        #region Jobs

        [Fact]
        public void VoiceMailPlaysOnThePhone()
        {
            try
            {
                fixture.Host.Open(fixture.Host.Store.VoiceMail);
                Assert.True(GroupVisible());

                List<string> menu = fixture.Host.Menu("PlayBackWithPhoneWithMenu");
                Assert.Contains("voice_0001.wav\"", Assert.Single(menu));
                int mark = fixture.Mark();
                fixture.Host.MenuItem(1);
                Assert.True(fixture.WaitForServer(mark, "voice_0001.wav on the user's phone"));
                Assert.Contains("request PlayVoiceMessage", fixture.ServerOutput.Substring(mark));

                mark = fixture.Mark();
                fixture.Host.Click("PlayBackWithPhoneWithoutMenu");
                Assert.True(fixture.WaitForServer(mark, "voice_0001.wav on the user's phone"));
                Assert.Contains("request PlayVoiceMessage", fixture.ServerOutput.Substring(mark));
            }
            finally
            {
                fixture.Host.Close();
            }
        }

        [Fact]
        public void VoiceMailHandsTheSavedWavToThePC()
        {
            try
            {
                fixture.Host.Open(fixture.Host.Store.VoiceMail);
                string item = Assert.Single(fixture.Host.Menu("PlayBackWithPCWithMenu"));
                Assert.Contains("voice_0001.wav\" tag=", item);
                Assert.Contains("action=PlayBackWithPCRibbonMenuItemClicked", item);
                string path = Regex.Match(item, "tag=\"([^\"]*)\"").Groups[1].Value;
                Assert.Equal(Path.GetFullPath(CachePath("voice_0001.wav")), path);
                Assert.True(File.Exists(path));
                Assert.Null(Record.Exception(() => ProcessHelper.Instance.StartDefaultApplication(path)));
            }
            finally
            {
                fixture.Host.Close();
            }
        }

        [Fact]
        public void FaxMailSavesTheFaxForViewFax()
        {
            string path = CachePath("fax_0001.tif");
            File.Delete(path);
            try
            {
                fixture.Host.Open(fixture.Host.Store.FaxMail);
                Assert.True(GroupVisible());
                Assert.True(File.Exists(path));
                // A fax message gathers no voice files.
                Assert.Empty(fixture.Host.Menu("PlayBackWithPCWithMenu"));
                Assert.Null(Record.Exception(() => ProcessHelper.Instance.StartDefaultApplication(path)));
            }
            finally
            {
                fixture.Host.Close();
            }
        }

        [Fact]
        public void SettingsHandsOverTheWebMaintenanceUrl()
        {
            string url = fixture.AddIn.Controller.SettingsManager.GetWebMCUrl;
            Assert.Equal(string.Empty, url);
            Assert.Null(Record.Exception(() => ProcessHelper.Instance.StartDefaultBrowser(url)));
        }

        [Fact]
        public void PlainMailLeavesTheGroupHidden()
        {
            try
            {
                fixture.Host.Open(fixture.Host.Store.PlainMail);
                Assert.False(GroupVisible());
            }
            finally
            {
                fixture.Host.Close();
            }
        }

        [Fact]
        public void HoldAndTransferToVMDuringATalkingCall()
        {
            try
            {
                string id = Regex.Match(fixture.Server.Execute("incoming 2001"), @"call (\d+) IncomingRinging").Groups[1].Value;
                Assert.True(fixture.WaitFor(() => fixture.Host.Window is Microsoft.Office.Interop.Outlook.Inspector));
                int mark = fixture.Mark();
                fixture.Host.Click("Answer");
                Assert.True(fixture.WaitForServer(mark, "call " + id + " Talking"));

                mark = fixture.Mark();
                fixture.Host.Click("HoldCall");
                Assert.True(fixture.WaitForServer(mark, "request CallCommand HoldCall callId=" + id));
                Assert.True(fixture.WaitForServer(mark, "call " + id + " Hold"));

                mark = fixture.Mark();
                fixture.Host.Click("TransferToVM");
                Assert.True(fixture.WaitForServer(mark, "request CallCommand TransferToVM callId=" + id));
                Assert.True(fixture.WaitForServer(mark, "call " + id + " Idle"));
            }
            finally
            {
                fixture.Server.Execute("hangup");
                fixture.Host.Close();
            }
        }

        #endregion

        #region Rules

        /// <summary>
        /// The attachments decide the message type: one .wav Voice, one .tif Fax, one of each
        /// VoiceWithFax, two .tif MultitiFax, anything else Other.
        /// </summary>
        [Theory]
        [InlineData("msg.wav", MessageType.Voice)]
        [InlineData("fax.tif", MessageType.Fax)]
        [InlineData("msg.WAV|fax.tiff", MessageType.VoiceWithFax)]
        [InlineData("p1.tif|p2.tif", MessageType.MultitiFax)]
        [InlineData("a.wav|b.wav", MessageType.Other)]
        [InlineData("note.txt", MessageType.Other)]
        public void MessageTypeFollowsAttachments(string files, MessageType expected)
        {
            MailItemClass mail = new MailItemClass(new ApplicationClass());
            foreach (string file in files.Split('|'))
            {
                mail.Attachments.Add(file, new byte[] { 1 });
            }
            Assert.Equal(expected, new AttachmentManager().GetMessageType(mail));
        }

        #endregion

        private bool GroupVisible()
        {
            return fixture.Host.ListControls().Single(line => line.Contains("group [Unified Messaging]")).Contains("visible=True");
        }

        /// <summary>
        /// Where the add-in saves an attachment: the cache folder (empty under Mono, so the working folder).
        /// </summary>
        private static string CachePath(string fileName)
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.InternetCache) + "\\" + fileName;
        }
    }
}
