using System;
using System.Collections.Generic;
using System.IO;
using Lorvolin.CA.OutlookIntegrationCommon.AddIn;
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
    /// A contact menu built for one Outlook item.
    /// </summary>
    public interface IContactMenu
    {
        string PhoneNumber { get; set; }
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
    }
}
