using System;
using System.Collections.Generic;
using System.Reflection;
using System.ServiceModel;
using Lorvolin.CA.OutlookIntegrationDataContracts;
using Lorvolin.LoggerIF;

namespace Lorvolin.CA.OutlookIntegrationCommon.Connection
{
    /// <summary>
    /// The one link to the CA server: a duplex WCF channel (net.tcp, no security) to the address
    /// in the settings. Requests go out through the connectors; the server's notifications come
    /// back through CAServiceCallback, which raises them as the connectors' events on the WCF
    /// thread (the listeners marshal UI work themselves).
    /// </summary>
    public class DataConnectorManager
    {
        #region Fields

        private static readonly DataConnectorManager instance = new DataConnectorManager();

        /// <summary>
        /// How long a closing channel may wait for the server's end of the session.
        /// </summary>
        private static readonly TimeSpan CloseTimeout = TimeSpan.FromSeconds(10);

        private readonly object lockObject = new object();

        private DuplexChannelFactory<ICAService> channelFactory;

        private ICAService service;

        #endregion

        #region Constructor

        private DataConnectorManager()
        {
            ContactConnector = new ContactConnector(this);
            CallConnector = new CallConnector(this);
            AccountConnector = new AccountConnector(this);
        }

        #endregion

        #region Properties

        public static DataConnectorManager Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Contact-name queries of the server and their answers.
        /// </summary>
        public ContactConnector ContactConnector { get; private set; }

        /// <summary>
        /// Call commands, call history, voice playback on the phone and the call-state updates.
        /// </summary>
        public CallConnector CallConnector { get; private set; }

        /// <summary>
        /// Log-in, log-out, presence and language.
        /// </summary>
        public AccountConnector AccountConnector { get; private set; }

        /// <summary>
        /// The channel to the server; null while not connected.
        /// </summary>
        public ICAService Service
        {
            get { return service; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Opens the duplex channel to the server. A failure is logged and leaves the manager
        /// disconnected, so every later request is only logged.
        /// </summary>
        public void Connect(string address)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            lock (lockObject)
            {
                try
                {
                    CloseChannel();
                    NetTcpBinding binding = new NetTcpBinding(SecurityMode.None);
                    InstanceContext callbackContext = new InstanceContext(new CAServiceCallback(this));
                    channelFactory = new DuplexChannelFactory<ICAService>(callbackContext, binding, new EndpointAddress(address));
                    ICAService channel = channelFactory.CreateChannel();
                    ICommunicationObject communicationObject = (ICommunicationObject)channel;
                    communicationObject.Faulted += new EventHandler(Channel_Faulted);
                    communicationObject.Open();
                    service = channel;
                    DebugLog.Instance.Info(MethodBase.GetCurrentMethod(), "Connected to " + address);
                }
                catch (Exception e)
                {
                    ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), "Cannot connect to the CA server at " + address + ": " + e.Message, e);
                    CloseChannel();
                }
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Closes the channel; requests already sent are delivered first.
        /// </summary>
        public void Disconnect()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            lock (lockObject)
            {
                CloseChannel();
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Sends one request to the server. Not connected or a failed send is logged; the caller
        /// goes on either way.
        /// </summary>
        internal void Send(MethodBase caller, Action<ICAService> request)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            ICAService current = service;
            if (null == current)
            {
                ErrorLog.Instance.Warning(caller, "Not connected to the CA server; request not sent");
                DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
                return;
            }
            try
            {
                request(current);
            }
            catch (Exception e)
            {
                ErrorLog.Instance.Error(caller, e.Message, e);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Drops the channel at once and closes it in the background: requests already sent are
        /// delivered first, and the caller does not wait for the server's end of the session
        /// (Mono's net.tcp channel waits for it until the close timeout).
        /// </summary>
        private void CloseChannel()
        {
            ICommunicationObject channel = service as ICommunicationObject;
            ChannelFactory factory = channelFactory;
            service = null;
            channelFactory = null;
            if (null != channel)
            {
                channel.Faulted -= new EventHandler(Channel_Faulted);
                try
                {
                    channel.BeginClose(CloseTimeout, result => EndCloseChannel(channel, factory, result), null);
                }
                catch (Exception e)
                {
                    ErrorLog.Instance.Warning(MethodBase.GetCurrentMethod(), e.Message, e);
                    channel.Abort();
                    factory.Abort();
                }
            }
            else if (null != factory)
            {
                factory.Abort();
            }
        }

        private static void EndCloseChannel(ICommunicationObject channel, ChannelFactory factory, IAsyncResult result)
        {
            try
            {
                channel.EndClose(result);
                factory.Close();
            }
            catch (Exception e)
            {
                DebugLog.Instance.Warning(MethodBase.GetCurrentMethod(), e.Message);
                channel.Abort();
                factory.Abort();
            }
        }

        /// <summary>
        /// The server went away: the link is dropped and the user counts as logged out.
        /// </summary>
        private void Channel_Faulted(object sender, EventArgs e)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), "The link to the CA server failed");
            bool current = false;
            lock (lockObject)
            {
                if (ReferenceEquals(sender, service))
                {
                    current = true;
                    service = null;
                    ((ICommunicationObject)sender).Abort();
                }
            }
            if (current)
            {
                AccountConnector.OnLoginStatusChanged("Log Out", new List<string>());
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        #endregion
    }

    /// <summary>
    /// The server's contact-name queries (raised on the WCF thread) and the add-in's answers.
    /// </summary>
    public class ContactConnector
    {
        private readonly DataConnectorManager manager;

        internal ContactConnector(DataConnectorManager manager)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            this.manager = manager;
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// The server asks the contact name of one number.
        /// </summary>
        public event GetOutlookContactNameEventHandler NotifyGetOutlookContactName;

        /// <summary>
        /// The server asks the contact names of a list of numbers.
        /// </summary>
        public event GetOutlookContactNameListEventHandler NotifyGetOutlookContactNameList;

        /// <summary>
        /// Answers a one-number query (an empty name when no contact has the number).
        /// </summary>
        public void GetOutlookContactNameResponse(string callerNumber, string name)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            manager.Send(MethodBase.GetCurrentMethod(), service => service.GetOutlookContactNameResponse(callerNumber, name));
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Answers a list query: number → name.
        /// </summary>
        public void GetOutlookContactNameListResponse(Dictionary<string, string> names)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            manager.Send(MethodBase.GetCurrentMethod(), service => service.GetOutlookContactNameListResponse(names));
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        internal void OnGetOutlookContactName(string callerNumber)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            GetOutlookContactNameEventHandler handler = NotifyGetOutlookContactName;
            if (null != handler)
            {
                handler(callerNumber);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        internal void OnGetOutlookContactNameList(List<string> callerNumbers)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            GetOutlookContactNameListEventHandler handler = NotifyGetOutlookContactNameList;
            if (null != handler)
            {
                handler(callerNumbers);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }
    }
}
