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
    }
}
