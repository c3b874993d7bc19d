using System.Linq;
using System.Xml.Linq;
using Lorvolin.CA.OutlookIntegrationCommon.AddIn;
using Lorvolin.CA.OutlookIntegrationCommon.Language;
using Lorvolin.CA.OutlookIntegrationCommon.RibbonXControls;
using Xunit;

namespace Lorvolin.CA.OutlookIntegration2010.Tests
{
    /// <summary>
    /// The common library's rules: the licence, the display table, the menu XML, the language.
    /// </summary>
    public class CoreTests
    {
        /// <summary>
        /// Supported only when the licence lists the feature; enabled only when also logged in;
        /// AvailabilityUpdated on every update.
        /// </summary>
        [Theory]
        [InlineData(false, true, false, false)]
        [InlineData(true, false, true, false)]
        [InlineData(true, true, true, true)]
        public void LicenceRule(bool licensed, bool loggedIn, bool supported, bool enabled)
        {
            int raised = 0;
            AvailabilityEventHandler handler = () => raised++;
            FeatureManager.AvailabilityUpdated += handler;
            try
            {
                FeatureManager.UpdateAvailability(licensed ? new[] { "Call.Outgoing" } : new[] { "Call.HangUp" }, loggedIn);
                Assert.Equal(1, raised);
                Assert.Equal(supported, FeatureManager.CheckSupported("Call.Outgoing"));
                Assert.Equal(enabled, FeatureManager.CheckEnabled("Call.Outgoing"));
            }
            finally
            {
                FeatureManager.AvailabilityUpdated -= handler;
                FeatureManager.UpdateAvailability(new string[0], false);
            }
        }

        /// <summary>
        /// The display table: each NS1000 item shows for its message types only.
        /// </summary>
        [Theory]
        [InlineData("Ribbon", "NS1000.ViewFax", "Fax", DisplayType.Normal)]
        [InlineData("Ribbon", "NS1000.ViewFax", "VoiceWithFax", DisplayType.Normal)]
        [InlineData("Ribbon", "NS1000.ViewFax", "Voice", DisplayType.Hidden)]
        [InlineData("Ribbon", "NS1000.PlayBackWithPCWithoutMenu", "Voice", DisplayType.Normal)]
        [InlineData("Ribbon", "NS1000.PlayBackWithPhoneWithMenu", "MultitiFax", DisplayType.Hidden)]
        [InlineData("Ribbon", "NS1000.Settings", "MultitiFax", DisplayType.Normal)]
        [InlineData("Ribbon", "NS1000.Settings", "Other", DisplayType.Hidden)]
        [InlineData("Ribbon", "NS1000.Unknown", "Voice", DisplayType.Hidden)]
        [InlineData("Contact", "NS1000.ViewFax", "Fax", DisplayType.Hidden)]
        public void DisplayTable(string windowType, string featureName, string messageType, DisplayType expected)
        {
            Assert.Equal(expected, OutlookWindowManager.Instance.CheckDisplay(windowType, featureName, messageType));
        }

        /// <summary>
        /// The menu pieces make a well-formed customUI menu, with the tag escaped and a new id per button.
        /// </summary>
        [Fact]
        public void MenuXml()
        {
            string tag = "a&b <\"c\">'.wav";
            string xml = RibbonXControls.GetRibbonXmlMenuInitialize
                + RibbonXControls.CreateRibbonXmlButtonWithCallbackLabel(RibbonXControls.GetButtonId, "GetLabel", "true", "true", "Clicked", tag)
                + RibbonXControls.CreateRibbonXmlButtonWithCallbackLabel(RibbonXControls.GetButtonId, "GetLabel", "true", "true", "Clicked", "b.wav")
                + RibbonXControls.GetRibbonXmlMenuEnd;

            XElement menu = XElement.Parse(xml);
            XNamespace customUI = "http://schemas.microsoft.com/office/2009/07/customui";
            Assert.Equal(customUI + "menu", menu.Name);
            XElement[] buttons = menu.Elements(customUI + "button").ToArray();
            Assert.Equal(2, buttons.Length);
            Assert.Equal(tag, (string)buttons[0].Attribute("tag"));
            Assert.Equal("Clicked", (string)buttons[0].Attribute("onAction"));
            Assert.NotEqual((string)buttons[0].Attribute("id"), (string)buttons[1].Attribute("id"));
        }

        /// <summary>
        /// A language change reported by the CA server changes the captions of the ribbon items.
        /// </summary>
        [Collection("AddIn")]
        public class LanguageSwitch
        {
            private readonly AddInFixture fixture;

            public LanguageSwitch(AddInFixture fixture)
            {
                this.fixture = fixture;
            }

            [Fact]
            public void CaptionFollowsLanguage()
            {
                try
                {
                    Assert.Contains("[Answer] label=\"Answer\"", AnswerLine());
                    OILanguageManager.ChangeLanguage("ja");
                    Assert.Contains("[Answer] label=\"応答\"", AnswerLine());
                    Assert.Equal("Lorvolin PBX", OILanguageController.GetInstance.Common.LorvolinPBX);
                }
                finally
                {
                    OILanguageManager.ChangeLanguage("en");
                }
                Assert.Contains("[Answer] label=\"Answer\"", AnswerLine());
            }

            private string AnswerLine()
            {
                fixture.Host.Main();
                return fixture.Host.ListControls().Single(line => line.Contains("[Answer]"));
            }
        }
    }
}
