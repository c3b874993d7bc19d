/*
 * Startup tests of the add-in, run against a shared fixture that hosts the add-in, its ribbon and
 * a server output. They check the login state and the visible ribbon controls, the debug log
 * written by ribbon callbacks, and the count of per-window tabs. That count is read by reflection
 * from the ribbon manager's private dictionary. Any test that opens a window closes it in finally,
 * so later tests find the main window again.
 */
using System.Collections;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using Lorvolin.CA.OutlookIntegration2010.Ribbon;
using Xunit;

namespace Lorvolin.CA.OutlookIntegration2010.Tests
{
    /// <summary>
    /// xUnit never runs tests of one collection in parallel, so these tests can change the shared
    /// host's open window in turn.
    /// </summary>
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
            // The check depends on the order of controls: the tab must be listed first.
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

        /// <summary>
        /// The ribbon callbacks write their trace to the debug log of the LogFolder setting.
        /// </summary>
        [Fact]
        public void CallbacksWriteTheDebugLog()
        {
            string log = Path.Combine(ConfigurationManager.AppSettings["LogFolder"], "Debug.log");
            // Deleting the log first keeps an entry left by an earlier run from passing the check.
            File.Delete(log);
            fixture.Host.ListControls();
            Assert.Contains("[ENTER] Lorvolin.CA.OutlookIntegration2010.Ribbon.RibbonItemsManager.GetExplorerTabVisible", File.ReadAllText(log));
        }

        /// <summary>
        /// A second main window gets its own tab; closing it releases that tab.
        /// </summary>
        [Fact]
        public void SecondMainWindowGetsItsTabAndClosingReleasesIt()
        {
            int tabs = ExplorerTabs();
            fixture.Host.NewWindow();
            // The second window is kept so the test can show, after closing, that the host moved
            // off it.
            object second = fixture.Host.Window;
            try
            {
                Assert.Equal(tabs + 1, ExplorerTabs());
                // The window's own tab answers the label callbacks; without one they would be empty.
                Assert.Contains(fixture.Host.ListControls(), line => line.Contains("[HangUp]") && !line.Contains("label=\"\""));
            }
            finally
            {
                fixture.Host.Close();
            }
            Assert.Equal(tabs, ExplorerTabs());
            Assert.NotSame(second, fixture.Host.Window);
        }

        private int ExplorerTabs()
        {
            // If this private field is renamed, GetField returns null and this helper fails.
            FieldInfo tabs = typeof(RibbonItemsManager).GetField("wrappedExplorerCollection", BindingFlags.NonPublic | BindingFlags.Instance);
            return fixture.Host.Ui(() => ((IDictionary)tabs.GetValue(fixture.AddIn.RibbonItemsManager)).Count);
        }
    }
}
