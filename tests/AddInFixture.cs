extern alias caserver;

using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Lorvolin.CA.OutlookHostExample;
using Lorvolin.CA.OutlookIntegrationDataContracts;
using Microsoft.Office.Interop.Outlook;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Lorvolin.CA.OutlookIntegration2010.Tests
{
    /// <summary>
    /// One add-in for the tests of the "AddIn" collection: the CA server stand-in on the loopback
    /// address of the settings, and ThisAddIn loaded by the host example in the Outlook stand-in.
    /// Tests leave no call, window or selection behind.
    /// </summary>
    public class AddInFixture : IDisposable
    {
        private readonly StringWriter output = new StringWriter();
        private readonly TextWriter writer;

        public AddInFixture()
        {
            string settingsFolder = ConfigurationManager.AppSettings["SettingsFolder"];
            if (Directory.Exists(settingsFolder))
            {
                Directory.Delete(settingsFolder, true);
            }
            writer = TextWriter.Synchronized(output);
            Server = new caserver::Lorvolin.CA.CAServerStandIn.CAServer(ConfigurationManager.AppSettings["CAServerAddress"], writer);
            Server.Start();
            Host = new OutlookHost();
            Host.Start();
            WaitFor(() => Host.AddIn.Controller.AccountManager.LoginStatus == "Log In");
        }

        public caserver::Lorvolin.CA.CAServerStandIn.CAServer Server { get; private set; }

        public OutlookHost Host { get; private set; }

        public ThisAddIn AddIn
        {
            get { return Host.AddIn; }
        }

        /// <summary>
        /// What the server printed so far.
        /// </summary>
        public string ServerOutput
        {
            get { lock (writer) { return output.ToString(); } }
        }

        /// <summary>
        /// Polls a condition (on the test thread) until it holds or the time is up.
        /// </summary>
        public bool WaitFor(Func<bool> condition, int milliseconds = 5000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (!condition())
            {
                if (DateTime.Now > end)
                {
                    return false;
                }
                Thread.Sleep(50);
            }
            return true;
        }

        /// <summary>
        /// Waits until the server printed a line containing the text after the mark.
        /// </summary>
        public bool WaitForServer(int mark, string text)
        {
            return WaitFor(() => ServerOutput.Substring(mark).Contains(text));
        }

        public int Mark()
        {
            return ServerOutput.Length;
        }

        /// <summary>
        /// A call rings from the number; returns its id.
        /// </summary>
        public string Incoming(string number)
        {
            return Regex.Match(Server.Execute("incoming " + number), @"call (\d+) IncomingRinging").Groups[1].Value;
        }

        /// <summary>
        /// The call's status in the add-in's CallList, or null when it is not live.
        /// </summary>
        public string Status(string callId)
        {
            return Host.Ui(() =>
            {
                CallControlInfo info = AddIn.Controller.CallManager.CallList[callId] as CallControlInfo;
                return null != info ? info.CallStatus : null;
            });
        }

        /// <summary>
        /// Ends the call if it is still live, closes the contact windows and makes the main window current.
        /// </summary>
        public void EndCall(string callId)
        {
            if (null != Status(callId))
            {
                Server.Execute("hangup " + callId);
                WaitFor(() => null == Status(callId));
            }
            Host.Ui(() => Host.Application.Inspectors.Cast<Microsoft.Office.Interop.Outlook.Inspector>().ToList()
                .ForEach(inspector => inspector.Close(OlInspectorClose.olDiscard)));
            Host.Main();
        }

        public void Dispose()
        {
            Host.Quit();
            Server.Stop();
        }
    }

    [CollectionDefinition("AddIn")]
    public class AddInCollection : ICollectionFixture<AddInFixture>
    {
    }
}
