using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Text;
using Lorvolin.CA.OutlookIntegrationCommon.AddIn;
using Lorvolin.CA.OutlookIntegrationCommon.Interface;
using Lorvolin.LoggerIF;

namespace Lorvolin.CA.OutlookIntegrationCommon.RibbonContact
{
    /// <summary>
    /// A contact menu shown as the content of a ribbon dynamic menu. Each person gets a call item
    /// per phone number and an e-mail item per address; a lone person is titled by a separator,
    /// several people get a sub-menu each. The items call the add-in's ribbon callbacks with the
    /// number or the address as the control's Tag.
    /// </summary>
    public class RibbonContactMenu : IContactMenu
    {
        #region Fields

        private const string CallAction = "CallRibbonMenuItemClicked";
        private const string CallImage = "ContactButtonGetCallMenuItemImage";
        private const string EmailAction = "EmailRibbonMenuItemClicked";
        private const string EmailImage = "ContactButtonGetEmailMenuItemImage";
        private const string IdPrefix = "RibbonContactMenu";

        private readonly List<IContactContextMenu> senderList = new List<IContactContextMenu>();
        private readonly List<IContactContextMenu> recipientList = new List<IContactContextMenu>();

        #endregion

        #region IContactMenu Members

        public string PhoneNumber { get; set; }

        public List<IContactContextMenu> SenderList
        {
            get { return this.senderList; }
        }

        public List<IContactContextMenu> RecipientList
        {
            get { return this.recipientList; }
        }

        /// <summary>
        /// Nothing to keep: Office calls the add-in's ribbon callbacks for the items, and those reach
        /// the controller themselves.
        /// </summary>
        public void SetController(AddInController controller)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The menu of a mail: its sender, then its recipients; for a call mail the caller's
        /// contacts, or the caller's number when no contact has it. Office places a dynamic menu
        /// itself, so x and y are not used.
        /// </summary>
        public string ShowEmailContextMenu(int x, int y)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            List<IContactContextMenu> people = this.senderList.Concat(this.recipientList).ToList();
            string xml = (0 == people.Count && !string.IsNullOrEmpty(this.PhoneNumber))
                ? CreateMenuXml(new List<Person> { new Person(this.PhoneNumber, new List<string> { this.PhoneNumber }, new List<string>()) })
                : CreateMenuXml(people.Select(ToPerson).ToList());
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return xml;
        }

        /// <summary>
        /// The menu of a contact, of a distribution list's members or of several selected contacts.
        /// Office places a dynamic menu itself, so x, y and flag are not used.
        /// </summary>
        public string ShowContactContextMenu(int x, int y, bool flag)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            string xml = CreateMenuXml(this.senderList.Concat(this.recipientList).Select(ToPerson).ToList());
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return xml;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// What a menu entry shows of one person.
        /// </summary>
        private class Person
        {
            public Person(string title, List<string> numbers, List<string> addresses)
            {
                Title = title;
                Numbers = numbers;
                Addresses = addresses;
            }

            public string Title { get; private set; }
            public List<string> Numbers { get; private set; }
            public List<string> Addresses { get; private set; }
        }

        /// <summary>
        /// Distinct numbers and addresses of a person; titled by the name, else the first address or
        /// number.
        /// </summary>
        private static Person ToPerson(IContactContextMenu contact)
        {
            List<string> numbers = AbstractOutlookContactManager.GetPhoneNumbers(contact).Distinct().ToList();
            List<string> addresses = new string[] { contact.Email1, contact.Email2, contact.Email3 }
                .Where(address => !string.IsNullOrEmpty(address)).Distinct().ToList();
            string title = !string.IsNullOrEmpty(contact.Name) ? contact.Name : addresses.Concat(numbers).FirstOrDefault();
            return new Person(title, numbers, addresses);
        }

        /// <summary>
        /// The dynamic-menu XML; people with neither number nor address are left out.
        /// </summary>
        private static string CreateMenuXml(List<Person> people)
        {
            List<Person> shown = people.Where(person => person.Numbers.Count + person.Addresses.Count > 0).ToList();
            StringBuilder xml = new StringBuilder(RibbonXControls.RibbonXControls.GetRibbonXmlMenuInitialize);
            for (int personIndex = 0; personIndex < shown.Count; personIndex++)
            {
                Person person = shown[personIndex];
                string title = Escape(person.Title);
                if (1 == shown.Count)
                {
                    xml.Append("<menuSeparator id=\"" + IdPrefix + "Title" + personIndex + "\" title=\"" + title + "\"/>");
                }
                else
                {
                    xml.Append("<menu id=\"" + IdPrefix + "Person" + personIndex + "\" label=\"" + title + "\">");
                }
                for (int i = 0; i < person.Numbers.Count; i++)
                {
                    xml.Append(CreateButtonXml(IdPrefix + "Call" + personIndex + "_" + i, person.Numbers[i], CallAction, CallImage));
                }
                for (int i = 0; i < person.Addresses.Count; i++)
                {
                    xml.Append(CreateButtonXml(IdPrefix + "Email" + personIndex + "_" + i, person.Addresses[i], EmailAction, EmailImage));
                }
                if (1 != shown.Count)
                {
                    xml.Append("</menu>");
                }
            }
            xml.Append(RibbonXControls.RibbonXControls.GetRibbonXmlMenuEnd);
            return xml.ToString();
        }

        /// <summary>
        /// One item: the number or address is both its label and its Tag.
        /// </summary>
        private static string CreateButtonXml(string id, string value, string onAction, string getImage)
        {
            string text = Escape(value);
            return "<button id=\"" + id + "\" label=\"" + text + "\" tag=\"" + text
                + "\" onAction=\"" + onAction + "\" getImage=\"" + getImage + "\"/>";
        }

        private static string Escape(string text)
        {
            return SecurityElement.Escape(text ?? string.Empty);
        }

        #endregion
    }
}
