/*
 * Attaches and detaches this wrapper's Close and Activate handlers on the wrapped explorer window.
 * Both methods reach the events through the ExplorerEvents_10_Event interface. When the explorer
 * does not expose that interface, both methods do nothing.
 */
using System.Reflection;
using Lorvolin.LoggerIF;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace Lorvolin.CA.OutlookIntegration2010.Explorer
{
    public partial class WrappedExplorer
    {
        /// <summary>
        /// Hooks the window's Close and Activate events to the handlers of this wrapper.
        /// </summary>
        private void ConnectEvents()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            // The as cast gives null for a null explorer or one without this interface, and the
            // handlers are then skipped.
            Outlook.ExplorerEvents_10_Event explorerEvents = explorer as Outlook.ExplorerEvents_10_Event;
            if (null != explorerEvents)
            {
                explorerEvents.Close += new Outlook.ExplorerEvents_10_CloseEventHandler(Explorer_Close);
                explorerEvents.Activate += new Outlook.ExplorerEvents_10_ActivateEventHandler(Explorer_Activate);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        private void DisconnectEvents()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            Outlook.ExplorerEvents_10_Event explorerEvents = explorer as Outlook.ExplorerEvents_10_Event;
            if (null != explorerEvents)
            {
                // A new delegate still removes the one added in ConnectEvents, because delegates
                // compare equal by target and method.
                explorerEvents.Close -= new Outlook.ExplorerEvents_10_CloseEventHandler(Explorer_Close);
                explorerEvents.Activate -= new Outlook.ExplorerEvents_10_ActivateEventHandler(Explorer_Activate);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }
    }
}
