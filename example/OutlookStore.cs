/*
 * Builds a fixed set of Outlook items through the given application: three saved contacts, a
 * distribution list added to the contacts folder, and three sent mails made by NewMail. Two of the
 * mails get transport headers carrying a mailer line, and those two each get an attachment. Every
 * item is created in the constructor, and each property is set only there.
 */
using System.Text;
using Microsoft.Office.Interop.Outlook;

namespace Lorvolin.CA.OutlookHostExample
{
    /// <summary>
    /// The small mail store the host example starts with: a few contacts, a distribution list,
    /// a plain mail, and a voice mail and a fax mail from the messaging system.
    /// </summary>
    public class OutlookStore
    {
        public ContactItemClass Alice { get; private set; }
        public ContactItemClass Bob { get; private set; }
        public ContactItemClass Carol { get; private set; }
        public DistListItemClass Team { get; private set; }
        public MailItemClass PlainMail { get; private set; }
        public MailItemClass VoiceMail { get; private set; }
        public MailItemClass FaxMail { get; private set; }

        public OutlookStore(ApplicationClass application)
        {
            // Each contact gets either a business or a mobile number and null for the other one;
            // Bob is the only contact with just a mobile number.
            Alice = AddContact(application, "Alice Anders", "alice@example.com", "2001", null);
            Bob = AddContact(application, "Bob Baker", "bob@example.com", null, "090-2002");
            Carol = AddContact(application, "Carol Clark", "carol@example.com", "2003", null);

            // The list mixes Alice, who has a contact, with Dave, who has none.
            Team = new DistListItemClass(new RecipientClass(application, "Alice Anders", "alice@example.com"),
                new RecipientClass(application, "Dave Dunn", "dave@example.com"));
            // The list is added to the contacts folder directly, not made by CreateItem and saved
            // like the contacts.
            application.ContactsFolder.Add(Team);

            PlainMail = NewMail(application, "Alice Anders", "alice@example.com", "Meeting", null);
            PlainMail.Recipients.Add(new RecipientClass(application, "Bob Baker", "bob@example.com"));
            // Add returns the recipient it added, so its Type can be changed to CC afterwards; Bob
            // keeps the default type.
            RecipientClass cc = PlainMail.Recipients.Add(new RecipientClass(application, "Erin Evans", "erin@example.com"));
            cc.Type = (int)OlMailRecipientType.olCC;

            // The Caller-ID header 2001 matches Alice's business number; the fax mail below gets
            // only the mailer line and no Caller-ID.
            string headers = "X-Mailer: NS1000 Unified Messaging\r\nCaller-ID: 2001\r\n";
            VoiceMail = NewMail(application, "Voice Mail", "um@example.com", "Voice message from 2001", headers);
            VoiceMail.Attachments.Add("voice_0001.wav", Encoding.ASCII.GetBytes("RIFF\0\0\0\0WAVEfmt "));

            FaxMail = NewMail(application, "Fax", "um@example.com", "Fax from 2003", "X-Mailer: NS1000 Unified Messaging\r\n");
            FaxMail.Attachments.Add("fax_0001.tif", new byte[] { 0x49, 0x49, 0x2A, 0x00 });
        }

        /// <summary>
        /// The contact is saved before it is returned, so it is already in the store when the
        /// caller uses it.
        /// </summary>
        private static ContactItemClass AddContact(ApplicationClass application, string name, string email, string business, string mobile)
        {
            ContactItemClass contact = application.CreateItem(OlItemType.olContactItem) as ContactItemClass;
            contact.FullName = name;
            contact.Email1Address = email;
            contact.BusinessTelephoneNumber = business;
            contact.MobileTelephoneNumber = mobile;
            contact.Save();
            return contact;
        }

        /// <summary>
        /// Mails are marked sent with an SMTP sender but are not saved; headers are set only when
        /// given, so PlainMail has none.
        /// </summary>
        private static MailItemClass NewMail(ApplicationClass application, string senderName, string senderAddress, string subject, string headers)
        {
            MailItemClass mail = application.CreateItem(OlItemType.olMailItem) as MailItemClass;
            mail.SenderName = senderName;
            mail.SenderEmailAddress = senderAddress;
            mail.SenderEmailType = "SMTP";
            mail.Subject = subject;
            mail.Sent = true;
            if (null != headers)
            {
                mail.PropertyAccessor.SetTransportHeaders(headers);
            }
            return mail;
        }
    }
}
