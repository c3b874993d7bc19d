/*
 * Plain property holders with no logic: EmailInfo carries one address, and OutlookContactInfo is a
 * settable in-memory copy of a contact in the IContactContextMenu shape that contact menus and
 * call windows read.
 */
using System;
using Lorvolin.CA.OutlookIntegrationCommon.Interface;

namespace Lorvolin.CA.OutlookIntegrationCommon.Contact
{
    /// <summary>
    /// One recipient of a new e-mail.
    /// </summary>
    public class EmailInfo
    {
        /// <summary>
        /// IMessageManager.Compose takes a list of these, one per recipient.
        /// </summary>
        public string Email { get; set; }
    }

    /// <summary>
    /// An Outlook contact held in memory.
    /// </summary>
    public class OutlookContactInfo : IContactContextMenu
    {
        public string EntryId { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// The three address slots are independent and each stays null until set.
        /// </summary>
        public string Email1 { get; set; }
        public string Email2 { get; set; }
        public string Email3 { get; set; }
        /// <summary>
        /// Each phone slot is a separate string, null until set.
        /// </summary>
        public string PhoneAssistant { get; set; }
        public string PhoneBusiness { get; set; }
        public string PhoneBusiness2 { get; set; }
        public string PhoneCallback { get; set; }
        public string PhoneCar { get; set; }
        public string PhoneCompanyMain { get; set; }
        public string PhoneHome { get; set; }
        public string PhoneHome2 { get; set; }
        public string PhoneISDNNumber { get; set; }
        public string PhoneMobile { get; set; }
        public string PhoneOther { get; set; }
        public string PhonePrimary { get; set; }
        /// <summary>
        /// Holds DateTime.MinValue until a value is assigned.
        /// </summary>
        public DateTime CreationTime { get; set; }
        public bool Saved { get; set; }
        public bool Displayed { get; set; }
        public bool Occupied { get; set; }
        public string CustomEntryId { get; set; }
    }
}
