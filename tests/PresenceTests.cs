/*
 * Drives the main window's presence and call-status controls through the shared AddInFixture,
 * checking them against the scripted server's requests and the add-in's state. The call-status
 * test dials from the call combo box, opens the caller's contact from the menu, then answers and
 * hangs up. The presence tests pick a state from the menu, or toggle the presence pane and check
 * its list and saved settings. Each test undoes its change in finally by hanging up and closing
 * inspectors, choosing Available again, or toggling the pane off, so later tests in the "AddIn"
 * collection start from an idle main window.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Lorvolin.CA.OutlookIntegrationCommon.AddIn;
using Lorvolin.CA.OutlookIntegrationCommon.PresencePanel;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;
using OutlookInspector = Microsoft.Office.Interop.Outlook.Inspector;
using Microsoft.Office.Tools;
using Xunit;

namespace Lorvolin.CA.OutlookIntegration2010.Tests
{
    /// <summary>
    /// The main window's call status menu, presence setting menu and presence panel.
    /// </summary>
    [Collection("AddIn")]
    public class PresenceTests
    {
        /// <summary>
        /// Shared with the other "AddIn" tests, so calls, presence and panes left open here would
        /// affect them.
        /// </summary>
        private readonly AddInFixture fixture;

        public PresenceTests(AddInFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// A live call is listed with its number, contact name and status image; clicking it
        /// opens the caller's contact.
        /// </summary>
        [Fact]
        public void CallStatusMenuListsLiveCallAndOpensItsContact()
        {
            // Typing a number into the call combo box starts the call that the menu must then
            // list; the finally block hangs it up whatever fails.
            fixture.Host.Type("CallComboBox", "2001");
            try
            {
                var menu = fixture.Host.Menu("CallStatus");
                // The menu is read again on each try, and the last read is kept for the checks
                // below.
                Assert.True(fixture.WaitFor(() => (menu = fixture.Host.Menu("CallStatus")).Count == 1));
                // The entry shows the number followed by the contact's name in brackets; Alice
                // Anders is the contact for 2001.
                Assert.Contains("\"2001 (Alice Anders)\"", menu[0]);
                Assert.Contains("image=CallControlButtonGetRingingMenuItemImage action=CallControlButtonMenuItemClicked", menu[0]);

                // The dialed call has no window yet: the click opens the contact of its number.
                fixture.Host.MenuItem(1);
                // The window must show the very Alice item from the store (reference equality),
                // not a copy.
                Assert.Same(fixture.Host.Store.Alice, fixture.Host.Ui(() => ((OutlookInspector)fixture.Host.Window).CurrentItem));

                // After the answer, Host.Main returns to the main window, and the entry's image
                // must change from ringing to connected.
                fixture.Server.Execute("answer");
                fixture.Host.Main();
                Assert.True(fixture.WaitFor(() => fixture.Host.Menu("CallStatus").Single().Contains("image=CallControlButtonGetConnectedMenuItemImage")));
            }
            finally
            {
                fixture.Server.Execute("hangup");
                // Waits until the add-in's call list is empty, read on the UI thread, so no call
                // is left over for other tests.
                Assert.True(fixture.WaitFor(() => fixture.Host.Ui(() => fixture.AddIn.Controller.CallManager.CallList.Count) == 0));
                // Closes every inspector without saving, including the contact window opened by
                // the menu click.
                fixture.Host.Ui(() => fixture.Host.Application.Inspectors.Cast<OutlookInspector>().ToList()
                    .ForEach(inspector => inspector.Close(OlInspectorClose.olDiscard)));
                fixture.Host.Main();
            }
            // With the call gone, the menu has no entries.
            Assert.Empty(fixture.Host.Menu("CallStatus"));
        }

        /// <summary>
        /// The menu offers the server's states; choosing one reaches the server and the item
        /// shows the state the server then reports.
        /// </summary>
        [Fact]
        public void ChosenPresenceReachesServerAndItemShowsIt()
        {
            fixture.Host.Main();
            var menu = fixture.Host.Menu("PresenceSettingsItem");
            // Each label is the text between the first pair of quotes.
            Assert.Equal(new[] { "Available", "Busy", "Away", "Offline" }, menu.Select(line => line.Split('"')[1]));
            Assert.All(menu, line => Assert.Contains("tag=\"PresenceSettingsItem\" image=PresenceButtonGetPresenceItemImage action=PresenceButtonMenuItemClicked", line));

            int mark = fixture.Mark();
            // MenuItem is 1-based, so 2 chooses Busy.
            fixture.Host.MenuItem(2);
            try
            {
                Assert.True(fixture.WaitForServer(mark, "request SetPresence Busy"));
                // The item's label is polled until it reads Busy, the state reported back after
                // the request.
                Assert.True(fixture.WaitFor(() => fixture.Host.ListControls().Any(line => line.Contains("[PresenceSettingsItem] label=\"Busy\""))));
            }
            finally
            {
                fixture.Host.Menu("PresenceSettingsItem");
                // Item 1 is Available; waiting for PresenceState restores the default state for
                // later tests.
                fixture.Host.MenuItem(1);
                Assert.True(fixture.WaitFor(() => fixture.AddIn.Controller.AccountManager.PresenceState == "Available"));
            }
        }

        /// <summary>
        /// The toggle shows the pane listing the colleagues, a colleague's change appears in
        /// it, and the toggle hides it again.
        /// </summary>
        [Fact]
        public void PresencePanelListsColleaguesAndFollowsTheirChanges()
        {
            // Dave's state is set on the server and awaited in the add-in before the pane opens,
            // so the pane already lists him when it first shows.
            fixture.Server.Execute("presence dave Away");
            Assert.True(fixture.WaitFor(() => fixture.AddIn.Controller.AccountManager.ColleaguePresence.ContainsKey("dave")));
            fixture.Host.Main();

            fixture.Host.Click("PresenceItem");
            // The presence pane is the only task pane whose control is a PresencePanelControl.
            CustomTaskPane pane = PresencePane();
            try
            {
                Assert.True(fixture.Host.Ui(() => pane.Visible));
                Assert.Contains("dave Away", Colleagues(pane));

                fixture.Server.Execute("presence dave Busy");
                // A later change on the server must update the row in the pane that is already
                // open.
                Assert.True(fixture.WaitFor(() => Colleagues(pane).Contains("dave Busy")));
            }
            finally
            {
                fixture.Host.Click("PresenceItem");
            }
            // The toggle in finally must hide the pane again.
            Assert.False(fixture.Host.Ui(() => pane.Visible));
        }

        /// <summary>
        /// Moving or re-docking the pane saves its position, size and orientation; the user
        /// closing it leaves the toggle off, so the next toggle shows it again.
        /// </summary>
        [Fact]
        public void MovingThePaneSavesItsPlaceAndClosingItResetsTheToggle()
        {
            fixture.Host.Main();
            fixture.Host.Click("PresenceItem");
            CustomTaskPane pane = PresencePane();
            SettingsManager settings = fixture.AddIn.Controller.SettingsManager;
            try
            {
                // Moves the pane's floating form; the saved X and Y are expected to be the screen
                // position of the pane's control, not the form's location.
                fixture.Host.Ui(() => ((CustomTaskPaneClass)pane).Form.Location = new Point(130, 90));
                Point position = fixture.Host.Ui(() => pane.Control.PointToScreen(Point.Empty));
                // Settings are stored as strings, so positions and sizes are compared in their
                // ToString form.
                Assert.True(fixture.WaitFor(() => position.X.ToString() == settings.GetData("PresenceXPos")));
                Assert.Equal(position.Y.ToString(), settings.GetData("PresenceYPos"));
                Assert.Equal(fixture.Host.Ui(() => pane.Width).ToString(), settings.GetData("PresenceWidth"));
                Assert.Equal(fixture.Host.Ui(() => pane.Height).ToString(), settings.GetData("PresenceHeight"));

                // Docking the pane on the left must save Orientation as "Left".
                fixture.Host.Ui(() => pane.DockPosition = MsoCTPDockPosition.msoCTPDockPositionLeft);
                Assert.True(fixture.WaitFor(() => "Left" == settings.GetData("Orientation")));

                // Closing the form as a user would hides the pane, and a single toggle click must
                // then show it again.
                fixture.Host.Ui(() => ((CustomTaskPaneClass)pane).Form.Close());
                Assert.False(fixture.Host.Ui(() => pane.Visible));
                fixture.Host.Click("PresenceItem");
                Assert.True(fixture.Host.Ui(() => pane.Visible));
            }
            finally
            {
                fixture.Host.Click("PresenceItem");
            }
            Assert.False(fixture.Host.Ui(() => pane.Visible));
        }

        private CustomTaskPane PresencePane()
        {
            return fixture.Host.Ui(() => fixture.AddIn.CustomTaskPanes.Single(pane => pane.Control is PresencePanelControl));
        }

        private string[] Colleagues(CustomTaskPane pane)
        {
            // Each row is read as its name plus the text of its second column, for example "dave
            // Away".
            return fixture.Host.Ui(() => ((ListView)pane.Control.Controls[0]).Items.Cast<ListViewItem>()
                .Select(item => item.Name + " " + item.SubItems[1].Text).ToArray());
        }
    }
}
