using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Lorvolin.CA.OutlookIntegration2010;
using Lorvolin.LoggerIF;

namespace Lorvolin.CA.OutlookIntegrationCommon.PresencePanel
{
    /// <summary>
    /// Content of the presence panel: the colleagues and their presence as the CA server reports
    /// them, refreshed when a colleague's presence changes.
    /// </summary>
    public class PresencePanelControl : UserControl
    {
        #region Fields

        /// <summary>
        /// The add-in, for the account manager and the UI thread
        /// </summary>
        private ThisAddIn thisAddIn;

        /// <summary>
        /// One item per colleague (Name is the colleague), with the presence state as its sub item
        /// </summary>
        private ListView presenceListView;

        #endregion

        #region ctor

        /// <summary>
        /// Constructor: fills the list and follows the colleagues' changes
        /// </summary>
        /// <param name="thisAddIn">The add-in</param>
        public PresencePanelControl(ThisAddIn thisAddIn)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            this.thisAddIn = thisAddIn;
            InitializeComponent();

            UpdatePresenceList();
            thisAddIn.Controller.AccountManager.ColleaguePresenceUpdated += AccountManagerColleaguePresenceUpdated;

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        #endregion

        #region Public

        /// <summary>
        /// Sets the list's view by its name ("Details", "List", ...); an empty or unknown name
        /// gives the details view.
        /// </summary>
        /// <param name="startupView">Name of a ListView view</param>
        public void SetView(string startupView)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            View view;
            if (!Enum.TryParse(startupView, true, out view) || !Enum.IsDefined(typeof(View), view))
            {
                view = View.Details;
            }
            presenceListView.View = view;

            // The item texts depend on the view.
            UpdatePresenceList();

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        #endregion

        #region Private

        /// <summary>
        /// Builds the list
        /// </summary>
        private void InitializeComponent()
        {
            presenceListView = new ListView();
            presenceListView.Dock = DockStyle.Fill;
            presenceListView.View = View.Details;
            presenceListView.HeaderStyle = ColumnHeaderStyle.None;
            presenceListView.FullRowSelect = true;
            presenceListView.MultiSelect = false;
            presenceListView.Sorting = SortOrder.Ascending;
            presenceListView.Columns.Add(string.Empty, 140);
            presenceListView.Columns.Add(string.Empty, 100);

            Controls.Add(presenceListView);
        }

        /// <summary>
        /// A colleague's presence changed
        /// </summary>
        private void AccountManagerColleaguePresenceUpdated(object sender, EventArgs e)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            UpdatePresenceList();

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Fills the list from the colleagues' presence
        /// </summary>
        private void UpdatePresenceList()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            try
            {
                // Invoke in the UIThread if needed
                if (thisAddIn.Controller.UIThreadAccessor.InvokeRequired)
                {
                    thisAddIn.Controller.UIThreadAccessor.BeginInvoke(new MethodInvoker(UpdatePresenceList));
                    DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
                    return;
                }

                presenceListView.BeginUpdate();
                presenceListView.Items.Clear();
                foreach (KeyValuePair<string, string> colleague in thisAddIn.Controller.AccountManager.ColleaguePresence)
                {
                    // The details view shows the state in its own column, the other views after
                    // the name.
                    ListViewItem item = new ListViewItem(presenceListView.View == View.Details
                        ? colleague.Key
                        : string.Format("{0} ({1})", colleague.Key, colleague.Value));
                    item.Name = colleague.Key;
                    item.SubItems.Add(colleague.Value);
                    presenceListView.Items.Add(item);
                }
                presenceListView.EndUpdate();
            }
            catch (Exception e)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), e.Message, e);
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Stops following the colleagues' changes
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                thisAddIn.Controller.AccountManager.ColleaguePresenceUpdated -= AccountManagerColleaguePresenceUpdated;
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
