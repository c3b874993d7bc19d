/*
 * Builds the contact menu for the Outlook object selected in the ribbon, and the contact lists
 * used in the Contacts module. PopulateContactMenu creates a fresh menu, gives it the controller
 * and dispatches by item type. Mail is matched by its Caller-ID header when its X-Mailer marks it
 * as call mail, otherwise by sender and To, CC and BCC recipients, expanding distribution lists
 * when their members can be read. Contacts and distribution lists are converted directly. Every
 * path adds its entries to the shared contactMenu through the base insert methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;

using Outlook = Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Tools.Outlook;
using Lorvolin.CA.OutlookIntegrationCommon;
using Lorvolin.CA.OutlookIntegrationCommon.RibbonContact;
using Lorvolin.CA.OutlookIntegrationCommon.Interface;
using Lorvolin.LoggerIF;
using Lorvolin.CA.OutlookIntegrationCommon.AddIn;
using Lorvolin.CA.OutlookIntegration2010.Helper;

namespace Lorvolin.CA.OutlookIntegration2010.AddIn
{
	public class RibbonContactMenuManager : AbstractContactMenuManager
    {
        /// <summary>
        /// Passes the add-in and the RibbonContactMenu type to the base; no other setup happens
        /// here.
        /// </summary>
        public RibbonContactMenuManager(ThisAddIn thisAddIn) : base(thisAddIn, typeof(RibbonContactMenu))
		{
			DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
			DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
		}

        #region Private Methods

        ///<summary>
        ///Populate call contact menu for MailItem
        /// <param name="mailItem">MailItem in Outlook</param>
        ///</summary>
        private void PopulateCallerContactMenu(Outlook.MailItem mailItem)
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            if (null != mailItem)
            {
                //Get caller number from mailItem
                contactMenu.PhoneNumber = ExtendedMapiHelper.Instance.ReadMessageHeader(mailItem, "Caller-ID");
                if (!string.IsNullOrEmpty(contactMenu.PhoneNumber))
                {
                    // Every contact matching the number is added as a recipient entry.
                    List<IContactContextMenu> searchResults = GetOutlookContacts(contactMenu.PhoneNumber);
                    //Check whether Sender is existed in contact list
                    InsertRecipientList(searchResults);
                }
            }
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        ///<summary>
        ///Populate email contact menu for Sender
        /// <param name="mailItem">MailItem in Outlook</param>
        ///</summary>
        private void PopulateEmailContactMenuOfSender(Outlook.MailItem mailItem)
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            if (null != mailItem)
            {
                // The sender address is converted to SMTP form where needed, and the name, raw
                // address and converted address are all passed to the search.
                string emailAddress = OutlookContactManager.ConvertEmailAddressToSMTPType(mailItem.Application, mailItem.SenderEmailType, mailItem.SenderEmailAddress);
                //Check whether Sender is existed in contact list
                List<IContactContextMenu> searchResults = SearchContactList(mailItem.SenderName, mailItem.SenderEmailAddress, emailAddress);
                InsertSenderList(searchResults);
            }
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        ///<summary>
        ///Populate email contact menu for Receipients
        /// <param name="mailItem">MailItem in Outlook</param>
        ///</summary>
		private void PopulateEmailContactMenuOfReceipients(Outlook.MailItem mailItem)
		{
			DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
			if (null != mailItem)
			{
				// Only To, CC and BCC recipients are added; other recipient types are skipped.
				foreach (Outlook.Recipient recipient in mailItem.Recipients)
				{
					if (	recipient.Type == (int)Outlook.OlMailRecipientType.olTo
						||	recipient.Type == (int)Outlook.OlMailRecipientType.olCC
						||	recipient.Type == (int)Outlook.OlMailRecipientType.olBCC)
					{
                        //Convert Mail address to SMTP type if Mail address type is EX
                        string emailAddress = string.Empty;
                        List<IContactContextMenu> searchResults = new List<IContactContextMenu>();
						bool isDistributionList = false;
                        // A failure to read DisplayType treats the recipient as an ordinary
                        // address.
                        try
                        {
                            isDistributionList = recipient.DisplayType == Outlook.OlDisplayType.olDistList;
                        }
                        catch { }
                        if (isDistributionList)
						{
							bool isExpandedListAvailable = true;
							Outlook.AddressEntries members = null;
							// When Members cannot be read, the distribution list itself is
							// searched as one address entry.
							try
							{
								members = recipient.AddressEntry.Members;
							}
							catch
							{
								isExpandedListAvailable = false;
							}
							if (!isExpandedListAvailable)
							{
                                emailAddress = OutlookContactManager.ConvertEmailAddressToSMTPType(recipient.Application, recipient.AddressEntry.Type, recipient.AddressEntry.Address);
                                searchResults = SearchContactList(recipient.AddressEntry.Name, recipient.AddressEntry.Address, emailAddress);
                                InsertRecipientList(searchResults);
							}
							else
							{
								// Each member of an expandable list is searched and inserted
								// separately, so one list can add many entries.
								foreach (Outlook.AddressEntry member in members)
								{
                                    emailAddress = OutlookContactManager.ConvertEmailAddressToSMTPType(member.Application, member.Type, member.Address);
                                    searchResults = SearchContactList(member.Name, member.Address, emailAddress);
                                    InsertRecipientList(searchResults);
								}
							}
						}
						else
						{
                            emailAddress = OutlookContactManager.ConvertEmailAddressToSMTPType(recipient.Application, recipient.AddressEntry.Type, recipient.AddressEntry.Address);
                            searchResults = SearchContactList(recipient.AddressEntry.Name, recipient.AddressEntry.Address, emailAddress);
                            InsertRecipientList(searchResults);
						}
					}
				}
			}
			DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
		}

        #endregion

        #region Public Methods

        ///<summary>
        ///Populate ContextMenu for Ribbon according to object type
        /// <param name="outlookObject">The outlookObject to display Contest Menu</param>
        ///</summary>
        public override IContactMenu PopulateContactMenu(object outlookObject)
		{
			DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
			if (null != outlookObject)
			{
				// Each call replaces the previous menu with a new one that has the controller. A
				// null object returns the previous menu unchanged, and an unsupported type returns
				// the new empty menu.
				contactMenu = InstantiateContactMenu();
				contactMenu.SetController(thisAddIn.Controller);

				if (outlookObject is Outlook.MailItem)
				{
					contactMenu = PopulateEmailContactMenu(outlookObject as Outlook.MailItem);
				}
				else if (outlookObject is Outlook.ContactItem)
				{
					contactMenu = PopulateContactContactMenu(outlookObject as Outlook.ContactItem);
				}
				else if (outlookObject is Outlook.DistListItem)
				{
					contactMenu = PopulateDistributionListContactMenu(outlookObject as Outlook.DistListItem);
				}
			}
			DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
			return contactMenu;
		}

        ///<summary>
        ///Populate ContextMenu for MailItem
        /// <param name="mailItem">The MailItem to display Contest Menu</param>
        ///</summary>
        private IContactMenu PopulateEmailContactMenu(Outlook.MailItem mailItem)
		{
			DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
			ClearContextMenu();
            // A flag of exactly "1" skips all mail entries and leaves the cleared menu. Any other
            // value populates it, including the empty string returned when the setting cannot be
            // read.
            if (Lorvolin.CA.OutlookIntegration2010.GetConfigParameters.GetConfigParamters.GetOutlookMailControlFlag() != "1")
            {
                if (null != mailItem)
                {
                    //Postfix application
                    string xMailer = ExtendedMapiHelper.Instance.ReadMessageHeader(mailItem, "X-Mailer");
                    // Mail whose X-Mailer header contains NS1000 is handled as call mail and
                    // matched by caller number; all other mail is matched by sender and
                    // recipients.
                    if (!string.IsNullOrEmpty(xMailer) && xMailer.Contains("NS1000"))
                    {
                        // It is Call Mail
                        PopulateCallerContactMenu(mailItem);
                    }
                    else
                    {
                        // Normal Mail
                        if (!string.IsNullOrEmpty(mailItem.SenderEmailAddress))
                        {
                            PopulateEmailContactMenuOfSender(mailItem);
                        }
                        if (null != mailItem.Recipients)
                        {
                            PopulateEmailContactMenuOfReceipients(mailItem);
                        }
                    }
                }
            }
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
			return contactMenu;
		}

        ///<summary>
        ///Populate ContextMenu for ContactItem
        /// <param name="contactItem">The ContactItem to display Contest Menu</param>
        ///</summary>
        private IContactMenu PopulateContactContactMenu(Outlook.ContactItem contactItem)
		{
			DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
			ClearContextMenu();
			if (null != contactItem)
			{
				// A contact item yields exactly one recipient entry, converted directly without a
				// search.
				InsertRecipient(OutlookContactManager.Convert(contactItem));
			}
			DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
			return contactMenu;
		}

        ///<summary>
        ///Populate ContextMenu for DistListItem
        /// <param name="distListItem">The DistListItem to display Contest Menu</param>
        ///</summary>
        private IContactMenu PopulateDistributionListContactMenu(Outlook.DistListItem distListItem)
		{
			DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
			ClearContextMenu();
			if (null != distListItem)
			{
				int distListMemberCount = distListItem.MemberCount;
				// Outlook numbers distribution list members from 1, so the loop runs from 1 to
				// MemberCount inclusive; an empty list adds nothing.
				for (int i = 1; i <= distListMemberCount; i++)
				{
					Outlook.Recipient recipient = distListItem.GetMember(i);
					InsertRecipient(OutlookContactManager.Convert(recipient));
				}
			}
			DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
			return contactMenu;
		}

        ///<summary>
        ///Populate ContextMenu for Outlook Contact Module
        /// <param name="outlookObject">The outlookObject to display Contest Menu</param>
        ///</summary>
        public override void PopulateContactMenuForContacts(object outlookObject)
		{
			DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
			if (null != outlookObject)
			{
				// These fill contactListItems or distListItems rather than the ribbon menu; other
				// object types add nothing.
				if (outlookObject is Outlook.ContactItem)
				{
					PopulateContextmenuForContacts(outlookObject as Outlook.ContactItem);
				}
				else if (outlookObject is Outlook.DistListItem)
				{
					PopulateDummyDistributionListForContacts();
				}
			}
			DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
		}

        ///<summary>
        ///Populate ContextMenu for ContactItem in Outlook Contact Module
        /// <param name="contactItem">The ContactItem to display Context Menu</param>
        ///</summary>
        private void PopulateContextmenuForContacts(Outlook.ContactItem contactItem)
		{
			DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
			if (null != contactItem)
			{
				// Appends without clearing, so this method alone never empties contactListItems.
				contactListItems.Add(OutlookContactManager.Convert(contactItem));
			}
			DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
		}

        ///<summary>
        ///Populate ContextMenu for DistListItem in Outlook Contact Module
        ///</summary>
        private void PopulateDummyDistributionListForContacts()
		{
			DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
			// One entry with an empty name and email is added; the list's real members are not
			// read.
			IContactContextMenu contact = new Lorvolin.CA.OutlookIntegrationCommon.Contact.OutlookContactInfo();
			contact.Name = string.Empty;
			contact.Email1 = string.Empty;
			distListItems.Add(contact);
			DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
		}

        #endregion
    }
}
