/*
 * Attaches the wrapped inspector's Close and Activate events to this class's handlers and detaches
 * them again; when the inspector is null or lacks the events interface, both methods only log.
 */
namespace Lorvolin.CA.OutlookIntegration2010.Inspector
{
    using System.Reflection;
    using Lorvolin.LoggerIF;

    using Outlook = Microsoft.Office.Interop.Outlook;

    public partial class WrappedInspector
    {
        /// <summary>
        /// Inspectorのイベントを接続する (Close, Activate)
        /// </summary>
        private void ConnectEvents()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            // The cast is needed because Inspector also has a Close method, which hides the Close
            // event on the plain interface.
            Outlook.InspectorEvents_10_Event inspectorEvents = this.inspector as Outlook.InspectorEvents_10_Event;
            if (null != inspectorEvents)
            {
                inspectorEvents.Close += new Outlook.InspectorEvents_10_CloseEventHandler(this.Inspector_Close);
                inspectorEvents.Activate += new Outlook.InspectorEvents_10_ActivateEventHandler(this.InspectorActivate);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Inspectorのイベントを切断する
        /// </summary>
        private void DisconnectEvents()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            Outlook.InspectorEvents_10_Event inspectorEvents = this.inspector as Outlook.InspectorEvents_10_Event;
            if (null != inspectorEvents)
            {
                // A new delegate removes the one added in ConnectEvents, since delegates compare
                // by target and method; each extra ConnectEvents call adds one more handler.
                inspectorEvents.Close -= new Outlook.InspectorEvents_10_CloseEventHandler(this.Inspector_Close);
                inspectorEvents.Activate -= new Outlook.InspectorEvents_10_ActivateEventHandler(this.InspectorActivate);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }
    }
}
