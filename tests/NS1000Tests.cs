using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Lorvolin.CA.OutlookIntegration2010.AddIn;
using Lorvolin.CA.OutlookIntegration2010.Helper;
using Lorvolin.CA.OutlookIntegrationCommon.Common.MessageBox;
using Lorvolin.CA.OutlookIntegrationCommon.Features.NS1000;
using Lorvolin.CA.OutlookIntegrationCommon.Language;
using Microsoft.Office.Interop.Outlook;
using Xunit;

namespace Lorvolin.CA.OutlookIntegration2010.Tests
{
    /// <summary>
    /// The read-mail tab. Clicks that end in the shell end here in the add-in's modal error
    /// box, as this machine has no opener for files or URLs: the test reads the box and closes it.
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
                Assert.True(fixture.WaitForServer(mark, "request PlayVoiceMessage voice_0001.wav"));

                mark = fixture.Mark();
                fixture.Host.Click("PlayBackWithPhoneWithoutMenu");
                Assert.True(fixture.WaitForServer(mark, "request PlayVoiceMessage voice_0001.wav"));
            }
            finally
            {
                fixture.Host.Close();
            }
        }

        [Fact]
        public void VoiceMailPlaysTheSavedWavOnThePC()
        {
            string path = CachePath("voice_0001.wav");
            File.Delete(path);
            try
            {
                fixture.Host.Open(fixture.Host.Store.VoiceMail);
                Assert.True(File.Exists(path));
                string item = Assert.Single(fixture.Host.Menu("PlayBackWithPCWithMenu"));
                Assert.Equal(Path.GetFullPath(path), Regex.Match(item, "tag=\"([^\"]*)\"").Groups[1].Value);
                string failed = OILanguageController.GetInstance.ErrorMessage.ErrorFailedToPlaySound;
                Assert.Equal(failed, ErrorBoxOf(() => fixture.Host.MenuItem(1)));
                Assert.Equal(failed, ErrorBoxOf(() => fixture.Host.Click("PlayBackWithPCWithoutMenu")));
            }
            finally
            {
                fixture.Host.Close();
            }
        }

        [Fact]
        public void FaxMailShowsTheSavedFaxWithViewFax()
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
                Assert.Equal(OILanguageController.GetInstance.ErrorMessage.ErrorFailedToViewFax, ErrorBoxOf(() => fixture.Host.Click("ViewFax")));
            }
            finally
            {
                fixture.Host.Close();
            }
        }

        /// <summary>
        /// A voice message with a fax gathers both files: Play on PC lists the voice, View fax opens the fax.
        /// </summary>
        [Fact]
        public void VoiceWithFaxMailPlaysTheVoiceAndShowsTheFax()
        {
            MailItemClass mail = new MailItemClass(fixture.Host.Application) { Sent = true };
            mail.PropertyAccessor.SetTransportHeaders("X-Mailer: NS1000 Unified Messaging\r\nCaller-ID: 2003\r\n");
            mail.Attachments.Add("voice_0002.wav", new byte[] { 1 });
            mail.Attachments.Add("fax_0002.tif", new byte[] { 1 });
            try
            {
                fixture.Host.Open(mail);
                Assert.Contains("voice_0002.wav\"", Assert.Single(fixture.Host.Menu("PlayBackWithPCWithMenu")));
                Assert.Equal(OILanguageController.GetInstance.ErrorMessage.ErrorFailedToViewFax, ErrorBoxOf(() => fixture.Host.Click("ViewFax")));
            }
            finally
            {
                fixture.Host.Close();
            }
        }

        /// <summary>
        /// Settings opens the web maintenance URL of the settings; without the URL or a browser the
        /// add-in says the console could not be opened.
        /// </summary>
        [Fact]
        public void SettingsOpensTheWebMaintenanceUrl()
        {
            try
            {
                fixture.Host.Open(fixture.Host.Store.VoiceMail);
                Assert.Equal(OILanguageController.GetInstance.ErrorMessage.ErrorWebMcURLNotAvailable, ErrorBoxOf(() => fixture.Host.Click("Settings")));
            }
            finally
            {
                fixture.Host.Close();
            }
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

        #endregion

        #region Rules

        /// <summary>
        /// The attachments decide the message type: one .wav Voice, one .tif Fax, one of each
        /// VoiceWithFax, two .tif MultitiFax, any other count Other.
        /// </summary>
        [Theory]
        [InlineData("msg.wav", MessageType.Voice)]
        [InlineData("fax.tif", MessageType.Fax)]
        [InlineData("msg.WAV|fax.tiff", MessageType.VoiceWithFax)]
        [InlineData("p1.tif|p2.tif", MessageType.MultitiFax)]
        [InlineData("a.wav|b.wav", MessageType.Other)]
        public void MessageTypeFollowsAttachments(string files, MessageType expected)
        {
            MailItemClass mail = new MailItemClass(new ApplicationClass());
            foreach (string file in files.Split('|'))
            {
                mail.Attachments.Add(file, new byte[] { 1 });
            }
            Assert.Equal(expected, new AttachmentManager().GetMessageType(mail));
        }

        /// <summary>
        /// A header is the line that starts with its name and a colon, not the name inside a
        /// longer name or another header's value.
        /// </summary>
        [Fact]
        public void HeaderIsReadFromItsOwnLine()
        {
            MailItemClass mail = new MailItemClass(new ApplicationClass());
            mail.PropertyAccessor.SetTransportHeaders("Subject: Caller-ID unknown\r\nX-Caller-ID-Source: PBX\r\nCaller-ID: 2001\r\n");
            Assert.Equal("2001", ExtendedMapiHelper.Instance.ReadMessageHeader(mail, "Caller-ID"));
        }

        #endregion

        /// <summary>
        /// Clicks apart from the test, as the modal box blocks the click until it closes; the
        /// message of the add-in's box, which is then closed.
        /// </summary>
        private string ErrorBoxOf(System.Action click)
        {
            Task clicked = Task.Run(click);
            MessageBoxForm box = null;
            Assert.True(fixture.WaitFor(() => null != (box = fixture.Host.Ui(() =>
                System.Windows.Forms.Application.OpenForms.OfType<MessageBoxForm>().FirstOrDefault()))));
            string message = fixture.Host.Ui(() => box.Controls[0].Controls.OfType<System.Windows.Forms.Label>().Single().Text);
            fixture.Host.Ui(() => box.Close());
            Assert.True(clicked.Wait(5000));
            return message;
        }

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
