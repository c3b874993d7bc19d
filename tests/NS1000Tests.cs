using Lorvolin.CA.OutlookIntegration2010.AddIn;
using Lorvolin.CA.OutlookIntegrationCommon.Features.NS1000;
using Microsoft.Office.Interop.Outlook;
using Xunit;

namespace Lorvolin.CA.OutlookIntegration2010.Tests
{
    /// <summary>
    /// The read-mail (unified messaging) tab and the contact window's Hold and Transfer to VM.
    /// </summary>
    public class NS1000Tests
    {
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
    }
}
