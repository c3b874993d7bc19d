/*
 * Tests the add-in's contact features end to end against a hosted Outlook and a scripted CA
 * server, and also tests the contact list rules and the menu XML on their own. ContactTests shares
 * one AddInFixture and drives the host through Select, Open, Menu and MenuItem, checking menu
 * lines and what the server prints. The menu tests undo their selection or close their window in
 * finally, so later tests start with nothing selected. AskNames marks the server output, sends a
 * name or names command, then parses the "name <number> = <name>" lines printed after the mark.
 * ContactRuleTests uses a ContactList subclass that exposes the protected list operations of
 * AbstractOutlookContactManager and stubs out the Outlook-facing members.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Lorvolin.CA.OutlookIntegrationCommon.AddIn;
using Lorvolin.CA.OutlookIntegrationCommon.Contact;
using Lorvolin.CA.OutlookIntegrationCommon.Interface;
using Lorvolin.CA.OutlookIntegrationCommon.RibbonContact;
using Microsoft.Office.Interop.Outlook;
using Xunit;

namespace Lorvolin.CA.OutlookIntegration2010.Tests
{
    /// <summary>
    /// Contacts in memory, the contact menus (also the read-mail tab's) and new e-mail.
    /// </summary>
    [Collection("AddIn")]
    public class ContactTests
    {
        /// <summary>
        /// Shared by every class in the "AddIn" collection, so contacts, selection and open windows
        /// changed here are seen by later tests.
        /// </summary>
        private readonly AddInFixture fixture;

        public ContactTests(AddInFixture fixture)
        {
            this.fixture = fixture;
        }

        #region Jobs

        [Fact]
        public void ContactNameQueriesFollowTheContacts()
        {
            // Waits until the add-in's contact list holds 2001 before any query, so the name
            // checks below do not run against a list that is not filled yet.
            Assert.True(fixture.WaitFor(() => fixture.AddIn.OutlookContactManager.GetAllOutlookContactInfoByNumber("2001").Any()));
            Assert.Equal("Alice Anders", AskName("2001"));
            // An unknown number still gets an answer line, with an empty name; AskNames needs a
            // line for every number, so a missing line would fail its WaitFor.
            Assert.Equal(string.Empty, AskName("9999"));
            // A list query joins the answers in request order: 090-2002, 2003 and 9999 give
            // "090-2002=Bob Baker;2003=Carol Clark;9999=", keeping the empty name of 9999 after
            // its '='.
            Assert.Equal("090-2002=Bob Baker;2003=Carol Clark;9999=", AskNames("090-2002", "2003", "9999"));

            // Host.Ui runs each Outlook call through the host's UI context; the new contact gets a
            // name and a business number and is saved, after which its number must resolve.
            ContactItemClass frank = fixture.Host.Ui(() => fixture.Host.Application.CreateItem(OlItemType.olContactItem) as ContactItemClass);
            fixture.Host.Ui(() => { frank.FullName = "Frank Foster"; frank.BusinessTelephoneNumber = "3001"; frank.Save(); });
            Assert.Equal("Frank Foster", AskName("3001"));

            // Saving a changed number must replace the old entry: 3002 now resolves and 3001 gives
            // an empty name.
            fixture.Host.Ui(() => { frank.BusinessTelephoneNumber = "3002"; frank.Save(); });
            Assert.Equal("Frank Foster", AskName("3002"));
            Assert.Equal(string.Empty, AskName("3001"));

            // Moving the contact out of the Contacts folder must drop it from the list, so its
            // number no longer resolves.
            fixture.Host.Ui(() => fixture.Host.Application.ContactsFolder.MoveOut(frank));
            Assert.Equal(string.Empty, AskName("3002"));
        }

        [Fact]
        public void MailMenuCallsAndMailsSenderAndRecipients()
        {
            // The finally block clears this selection and closes any window left open.
            fixture.Host.Select(fixture.Host.Store.PlainMail);
            try
            {
                // Each menu line carries the button's tag and its click action, and the assertions
                // match on those substrings.
                List<string> menu = fixture.Host.Menu("Contact");
                // Alice (sender) and Bob (To) are contacts: their numbers; Erin (CC) is not: her address.
                Assert.Contains(menu, line => line.Contains("tag=\"2001\"") && line.Contains("action=CallRibbonMenuItemClicked"));
                Assert.Contains(menu, line => line.Contains("tag=\"090-2002\""));
                Assert.Contains(menu, line => line.Contains("tag=\"erin@example.com\"") && line.Contains("action=EmailRibbonMenuItemClicked"));

                // MenuItem takes a 1-based position, hence FindIndex + 1; clicking Erin's e-mail
                // entry opens a new mail whose To is read from the inspector's current item.
                fixture.Host.MenuItem(menu.FindIndex(line => line.Contains("tag=\"erin@example.com\"")) + 1);
                Assert.Equal("erin@example.com", fixture.Host.Ui(() => ((MailItem)((Microsoft.Office.Interop.Outlook.Inspector)fixture.Host.Window).CurrentItem).To));
                fixture.Host.Close();

                // Mark records the server output position, so WaitForServer matches only requests
                // logged after it and not calls from earlier tests.
                int mark = fixture.Mark();
                fixture.Host.MenuItem(menu.FindIndex(line => line.Contains("tag=\"090-2002\"")) + 1);
                // A call entry sends MakeCall with the number as tagged, dashes kept, and adds it
                // to the call combo box; the hangup below keeps the call from leaking into later
                // tests.
                Assert.True(fixture.WaitForServer(mark, "request CallCommand MakeCall callId= number=090-2002"));
                Assert.Contains("090-2002", fixture.Host.Items("CallComboBox"));
                fixture.Server.Execute("hangup");
            }
            finally
            {
                // Runs even when an assertion above fails, leaving no window open and nothing
                // selected.
                fixture.Host.Close();
                fixture.Host.Select();
            }
        }

        [Fact]
        public void ContactAndDistributionListMenus()
        {
            try
            {
                fixture.Host.Select(fixture.Host.Store.Alice);
                // A single contact gives its business number and then its e-mail address; MenuTags
                // keeps menu order.
                Assert.Equal(new[] { "2001", "alice@example.com" }, MenuTags());

                // A member who is a contact shows the contact; Dave is known only by his address.
                fixture.Host.Select(fixture.Host.Store.Team);
                Assert.Equal(new[] { "2001", "alice@example.com", "dave@example.com" }, MenuTags());

                // Two selected contacts list their entries one after the other, in selection
                // order.
                fixture.Host.Select(fixture.Host.Store.Alice, fixture.Host.Store.Bob);
                Assert.Equal(new[] { "2001", "alice@example.com", "090-2002", "bob@example.com" }, MenuTags());
            }
            finally
            {
                fixture.Host.Select();
            }
        }

        [Fact]
        public void ContactWindowAndReadMailMenus()
        {
            try
            {
                // An open contact window offers the same entries as a selected contact.
                fixture.Host.Open(fixture.Host.Store.Bob);
                Assert.Equal(new[] { "090-2002", "bob@example.com" }, MenuTags());
                fixture.Host.Close();

                // The voice mail's Caller-ID is Alice's number.
                fixture.Host.Open(fixture.Host.Store.VoiceMail);
                Assert.Equal(new[] { "2001", "alice@example.com" }, MenuTags());
            }
            finally
            {
                // Closes the voice mail window, or the contact window if an assertion failed
                // before it was closed.
                fixture.Host.Close();
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// The tags of the current window's contact menu.
        /// </summary>
        private string[] MenuTags()
        {
            // Takes the text between the first tag=" and the next quote on each line, so a line
            // holding tag="2001" gives 2001; a line with no tag would throw on index 1.
            return fixture.Host.Menu("Contact").Select(line => line.Split(new[] { "tag=\"" }, StringSplitOptions.None)[1].Split('"')[0]).ToArray();
        }

        /// <summary>
        /// The CA server asks the add-in for one number's name; the name it printed.
        /// </summary>
        private string AskName(string number)
        {
            // With one number, AskNames sends the single name query and returns the bare name.
            return AskNames(number);
        }

        /// <summary>
        /// The CA server asks for the numbers' names (one query per number, or one list query); the
        /// names it printed, as "number=name;..." for a list.
        /// </summary>
        private string AskNames(params string[] numbers)
        {
            // The mark is taken before the command is sent, so no answer can be printed before it.
            int mark = fixture.Mark();
            // One number sends "name 2001"; several send "names 090-2002 2003 9999".
            fixture.Server.Execute((numbers.Length == 1 ? "name " : "names ") + string.Join(" ", numbers));
            // Filled inside the WaitFor condition; each pass re-parses the growing output and
            // overwrites the same keys, so repeats are harmless.
            Dictionary<string, string> names = new Dictionary<string, string>();
            Assert.True(fixture.WaitFor(() =>
            {
                // Complete lines "name <number> = <name>" printed since the mark.
                string[] lines = fixture.ServerOutput.Substring(mark).Split('\n');
                // The last split element is dropped because it may be a line still being written;
                // '\r' is trimmed so CRLF output matches too.
                foreach (string line in lines.Take(lines.Length - 1).Select(l => l.TrimEnd('\r')).Where(l => l.StartsWith("name ")))
                {
                    // Splits at the first " = " only, so "name 2003 = Carol Clark" gives key 2003
                    // and name Carol Clark, and a line ending in " = " gives an empty name.
                    string[] parts = line.Substring(5).Split(new[] { " = " }, 2, StringSplitOptions.None);
                    names[parts[0]] = parts[1];
                }
                // True once every requested number has an answer; a number that is never answered
                // makes the WaitFor assertion fail.
                return numbers.All(names.ContainsKey);
            }));
            // A list result is rebuilt in request order rather than in the order the server
            // printed.
            return numbers.Length == 1 ? names[numbers[0]] : string.Join(";", numbers.Select(n => n + "=" + names[n]));
        }

        #endregion
    }

    /// <summary>
    /// The rules the contact jobs rest on: number matching, entry-id changes, the 5000 cap, the menu XML.
    /// </summary>
    public class ContactRuleTests
    {
        [Theory]
        [InlineData("(03) 1234-５６７８", true)]
        [InlineData("0312345679", false)]
        [InlineData("", false)]
        public void NumbersAreComparedOnTheirDigits(string number, bool found)
        {
            // Ann's business number is empty, so the empty query must not match her and finds no
            // one.
            ContactList contacts = new ContactList();
            // Punctuation, spaces and the full-width digits in "(03) 1234-５６７８" still match Ben's
            // 0312345678, while 0312345679 differs in its last digit and finds nothing.
            contacts.Set(Contact("a", "Ann", string.Empty), Contact("b", "Ben", "0312345678"));
            Assert.Equal(found ? new[] { "Ben" } : new string[0], contacts.GetAllOutlookContactInfoByNumber(number).Select(c => c.Name));
        }

        [Fact]
        public void EntryIdChangesTouchTheFirstMatchOnly()
        {
            ContactList contacts = new ContactList();
            // Both entries share entry id "a"; Update and Remove must act on the first only,
            // leaving the twin in place and in list order.
            contacts.Set(Contact("a", "Ann", "1"), Contact("a", "Ann twin", "1"));
            contacts.Update("a", Contact("a", "Anna", "1"));
            Assert.Equal(new[] { "Anna", "Ann twin" }, contacts.GetAllOutlookContactInfoByNumber("1").Select(c => c.Name));
            contacts.Remove("a");
            Assert.Equal(new[] { "Ann twin" }, contacts.GetAllOutlookContactInfoByNumber("1").Select(c => c.Name));
        }

        [Fact]
        public void AddingStopsAt5000Contacts()
        {
            ContactList contacts = new ContactList();
            // 4999 contacts leave room for exactly one more: the 5000th add returns true, the
            // 5001st returns false, and the total stays 5000.
            contacts.Set(Enumerable.Range(0, 4999).Select(i => Contact(i.ToString(), "n", "1")).ToArray());
            Assert.True(contacts.Add(Contact("x", "n", "1")));
            Assert.False(contacts.Add(Contact("y", "n", "1")));
            Assert.Equal(5000, contacts.Total);
        }

        [Fact]
        public void MenuXmlHasOneEntryPerPerson()
        {
            RibbonContactMenu menu = new RibbonContactMenu();
            // The name holds XML special characters; parsing the returned XML and reading the
            // title back checks that they are escaped and round-trip unchanged.
            menu.RecipientList.Add(Contact("a", "Tom & <Jerry>", "2001"));
            XElement single = XElement.Parse(menu.ShowContactContextMenu(0, 0, true));
            Assert.Equal("Tom & <Jerry>", single.Elements().First(e => e.Name.LocalName == "menuSeparator").Attribute("title").Value);

            menu.RecipientList.Add(new OutlookContactInfo { Name = "Zoe", Email1 = "zoe@example.com" });
            // With two recipients there is one top-level element per person, labelled with the
            // name.
            XElement several = XElement.Parse(menu.ShowContactContextMenu(0, 0, true));
            Assert.Equal(new[] { "Tom & <Jerry>", "Zoe" }, several.Elements().Select(e => e.Attribute("label").Value));
            List<XElement> buttons = several.Descendants().Where(e => e.Name.LocalName == "button").ToList();
            // Tom has only a business number and Zoe only an e-mail address, so each yields
            // exactly one button: a call button and an e-mail button.
            Assert.Equal(new[] { "2001", "zoe@example.com" }, buttons.Select(e => e.Attribute("tag").Value));
            Assert.Equal(new[] { "ContactButtonGetCallMenuItemImage", "ContactButtonGetEmailMenuItemImage" }, buttons.Select(e => e.Attribute("getImage").Value));
            // Every button id in the menu must be distinct.
            Assert.Equal(buttons.Count, buttons.Select(e => e.Attribute("id").Value).Distinct().Count());

            // A call mail whose caller is no contact offers the caller's number.
            RibbonContactMenu callerMenu = new RibbonContactMenu();
            // With no recipients, the phone number alone produces a single button tagged with it.
            callerMenu.PhoneNumber = "0451234";
            Assert.Equal("0451234", XElement.Parse(callerMenu.ShowEmailContextMenu(0, 0)).Descendants().Single(e => e.Name.LocalName == "button").Attribute("tag").Value);
        }

        /// <summary>
        /// Builds a contact with only an entry id, a name and a business number, flagged Saved; its
        /// e-mail fields stay unset.
        /// </summary>
        private static OutlookContactInfo Contact(string entryId, string name, string business)
        {
            return new OutlookContactInfo { EntryId = entryId, Name = name, PhoneBusiness = business, Saved = true };
        }

        /// <summary>
        /// The in-memory list of AbstractOutlookContactManager without Outlook.
        /// </summary>
        private class ContactList : AbstractOutlookContactManager
        {
            public int Total
            {
                get { return TotalOutlookContactItems(); }
            }

            public void Set(params IContactContextMenu[] contacts)
            {
                // Sizes the list to the given contacts before filling it with them.
                SetOutlookContactItemsCapacity(contacts.Length);
                SetOutlookContactItems(contacts.ToList());
            }

            public bool Add(IContactContextMenu contact)
            {
                return AddOutlookContactItem(contact);
            }

            public void Update(string entryId, IContactContextMenu contact)
            {
                UpdateFirstOutlookContactItemByEntryId(entryId, contact);
            }

            public void Remove(string entryId)
            {
                RemoveFirstOutlookContactItemByEntryId(entryId);
            }

            /// <summary>
            /// The Outlook-facing members do nothing or return null, because only the list
            /// operations are tested here.
            /// </summary>
            public override void Initialize() { }
            public override void Deinitialize() { }
            public override object GetOutlookContactItemByEntryId(string entryId) { return null; }
            public override void AddInspector(object wrappedInspector) { }
            public override void RemoveInspector(Guid wrappedInspectorGuid) { }
            public override void AddExplorer(object wrappedExplorer) { }
            public override void RemoveExplorer(Guid wrappedExplorerGuid) { }
        }
    }
}
