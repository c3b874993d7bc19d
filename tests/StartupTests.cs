using System.Linq;
using Xunit;

namespace Lorvolin.CA.OutlookIntegration2010.Tests
{
    [Collection("AddIn")]
    public class StartupTests
    {
        private readonly AddInFixture fixture;

        public StartupTests(AddInFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void StartupLoadsRibbonsAndLogsIn()
        {
            Assert.Equal("Log In", fixture.AddIn.Controller.AccountManager.LoginStatus);
            Assert.Contains("Login", fixture.ServerOutput);
            // The main window's tab is shown.
            var controls = fixture.Host.ListControls();
            Assert.StartsWith("tab [Lorvolin PBX] label=\"Lorvolin PBX\" visible=True", controls[0]);

            fixture.Host.Open(fixture.Host.Store.VoiceMail);
            try
            {
                Assert.Contains(fixture.Host.ListControls(), line => line.Contains("group [Unified Messaging]") && line.Contains("visible=True"));
            }
            finally
            {
                fixture.Host.Close();
            }
        }

        [Fact]
        public void SecondMainWindowGetsItsTabAndClosingReleasesIt()
        {
            System.Reflection.FieldInfo field = typeof(Ribbon.RibbonItemsManager).GetField("wrappedExplorerCollection", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            System.Func<int> tabs = () => fixture.Host.Ui(() => ((System.Collections.IDictionary)field.GetValue(fixture.AddIn.RibbonItemsManager)).Count);
            int before = tabs();
            fixture.Host.NewWindow();
            object second = fixture.Host.Window;
            try
            {
                Assert.Equal(before + 1, tabs());
                // The window's own tab answers the label callbacks; without one they would be empty.
                Assert.Contains(fixture.Host.ListControls(), line => line.Contains("[HangUp]") && !line.Contains("label=\"\""));
            }
            finally
            {
                fixture.Host.Close();
            }
            Assert.Equal(before, tabs());
            Assert.NotSame(second, fixture.Host.Window);
        }
    }
}
