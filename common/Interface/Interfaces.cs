using System;
using System.Collections.Generic;
using System.IO;
using Lorvolin.CA.OutlookIntegrationCommon.AddIn;
using Lorvolin.CA.OutlookIntegrationCommon.Contact;
using Lorvolin.CA.OutlookIntegrationCommon.Features.NS1000;

namespace Lorvolin.CA.OutlookIntegrationCommon.Interface
{
    /// <summary>
    /// A person as the contact menus and the call windows see it.
    /// </summary>
    public interface IContactContextMenu
    {
        string EntryId { get; set; }
        string Name { get; set; }
        string Email1 { get; set; }
        string Email2 { get; set; }
        string Email3 { get; set; }
        string PhoneAssistant { get; set; }
        string PhoneBusiness { get; set; }
        string PhoneBusiness2 { get; set; }
        string PhoneCallback { get; set; }
        string PhoneCar { get; set; }
        string PhoneCompanyMain { get; set; }
        string PhoneHome { get; set; }
        string PhoneHome2 { get; set; }
        string PhoneISDNNumber { get; set; }
        string PhoneMobile { get; set; }
        string PhoneOther { get; set; }
        string PhonePrimary { get; set; }
        DateTime CreationTime { get; set; }
        bool Saved { get; set; }
        bool Displayed { get; set; }
        bool Occupied { get; set; }
        string CustomEntryId { get; set; }
    }

    /// <summary>
    /// A contact menu built for one Outlook item: the people it offers, filled by the contact menu
    /// manager.
    /// </summary>
    public interface IContactMenu
    {
        /// <summary>
        /// The caller's number of a call mail; offered as it is when no contact has it.
        /// </summary>
        string PhoneNumber { get; set; }

        /// <summary>
        /// The sender of a mail (the contacts that have its address, or its name and address).
        /// </summary>
        List<IContactContextMenu> SenderList { get; }

        /// <summary>
        /// The recipients of a mail, the caller's contacts, the selected contacts or the members of a
        /// distribution list.
        /// </summary>
        List<IContactContextMenu> RecipientList { get; }

        void SetController(AddInController controller);
    }

    /// <summary>
    /// Reads the attachments of a unified-messaging mail.
    /// </summary>
    public interface IAttachmentManager
    {
        List<FileInfo> GetAttachedSoundPath(object mailItem);
        List<FileInfo> GetAttachedFaxPath(object mailItem);
        MessageType GetMessageType(object mailItem);
    }

    /// <summary>
    /// Composes messages.
    /// </summary>
    public interface IMessageManager
    {
        void Initialize();
        void Deinitialize();

        /// <summary>
        /// Opens a new mail draft addressed to the given people.
        /// </summary>
        void Compose(List<EmailInfo> emailInfoList);
    }
}
