using System;
using System.Configuration;
using System.Reflection;
using System.Windows.Forms;
using Lorvolin.CA.OutlookIntegrationCommon.Call;
using Lorvolin.CA.OutlookIntegrationCommon.Connection;
using Lorvolin.CA.OutlookIntegrationCommon.Features.NS1000;
using Lorvolin.CA.OutlookIntegrationCommon.Login;
using Lorvolin.LoggerIF;

namespace Lorvolin.CA.OutlookIntegrationCommon.AddIn
{
    /// <summary>
    /// Holds the managers the ribbon items call (calls, account, settings, voice messages) and the
    /// UI thread accessor, and joins them to the CA server: connect and log in at startup, log out
    /// and disconnect at shutdown.
    /// </summary>
    public class AddInController
    {
        #region Fields

        /// <summary>
        /// Application setting with the CA server's address (e.g. net.tcp://localhost:8523/CAServer).
        /// </summary>
        private const string ServerAddressKey = "CAServerAddress";

        /// <summary>
        /// Application setting with the user name to log in with (the Windows user when unset).
        /// </summary>
        private const string UserNameKey = "CAUserName";

        private readonly Lorvolin.CA.OutlookIntegration2010.ThisAddIn thisAddIn;

        /// <summary>
        /// Set when Deinitialize starts: server notifications still queued for the UI thread are
        /// dropped, as the ribbon items are gone by then.
        /// </summary>
        private volatile bool deinitialized;

        #endregion

        #region Constructor

        public AddInController(Lorvolin.CA.OutlookIntegration2010.ThisAddIn thisAddIn)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            this.thisAddIn = thisAddIn;
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        #endregion

        #region Properties

        public CallManager CallManager { get; private set; }

        public AccountManager AccountManager { get; private set; }

        public SettingsManager SettingsManager { get; private set; }

        public UmaManager UmaManager { get; private set; }

        /// <summary>
        /// A control created on the UI thread: work from other threads is posted through it.
        /// </summary>
        public Control UIThreadAccessor { get; private set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Runs on the UI thread: creates the accessor and the managers, connects to the CA server
        /// and logs in. Without a server the add-in keeps running logged out.
        /// </summary>
        public void Initialize()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            UIThreadAccessor = new Control();
            UIThreadAccessor.CreateControl();
            // Reading Handle makes sure the handle exists, so InvokeRequired is answered right.
            IntPtr handle = UIThreadAccessor.Handle;

            SettingsManager = new SettingsManager();
            CallManager = new CallManager(this, thisAddIn);
            AccountManager = new AccountManager(this);
            UmaManager = new UmaManager();
            CallManager.Initialize();
            AccountManager.Initialize();

            string address = ConfigurationManager.AppSettings[ServerAddressKey];
            if (string.IsNullOrEmpty(address))
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), "No CA server address in the setting " + ServerAddressKey);
            }
            else
            {
                DataConnectorManager.Instance.Connect(address);
                if (null != DataConnectorManager.Instance.Service)
                {
                    string userName = ConfigurationManager.AppSettings[UserNameKey];
                    AccountManager.Login(string.IsNullOrEmpty(userName) ? Environment.UserName : userName);
                }
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Logs out, disconnects and releases the managers' links to the server.
        /// </summary>
        public void Deinitialize()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            deinitialized = true;
            try
            {
                if (null != DataConnectorManager.Instance.Service)
                {
                    AccountManager.Logout();
                }
                DataConnectorManager.Instance.Disconnect();
                CallManager.Deinitialize();
                AccountManager.Deinitialize();
                UIThreadAccessor.Dispose();
            }
            catch (Exception e)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), e.Message, e);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Runs the action on the UI thread: posted when called from another thread, at once
        /// otherwise. Its failure is logged; after Deinitialize it does not run.
        /// </summary>
        internal void InvokeOnUIThread(MethodInvoker action)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            MethodInvoker logged = () =>
            {
                try
                {
                    if (!deinitialized)
                    {
                        action();
                    }
                }
                catch (Exception e)
                {
                    ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), e.Message, e);
                }
            };
            try
            {
                Control accessor = UIThreadAccessor;
                if (null != accessor && accessor.InvokeRequired)
                {
                    accessor.BeginInvoke(logged);
                }
                else
                {
                    logged();
                }
            }
            catch (Exception e)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), e.Message, e);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        #endregion
    }
}
