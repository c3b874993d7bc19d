using System.Linq;
using System.Reflection;
using Lorvolin.CA.OutlookIntegrationCommon.Connection;
using Lorvolin.LoggerIF;

namespace Lorvolin.CA.OutlookIntegrationCommon.Features.NS1000
{
    /// <summary>
    /// Voice messages of the unified messaging mails: playback on the user's phone through the
    /// CA server, and the label of a message in the playback menu.
    /// </summary>
    public class UmaManager
    {
        /// <summary>
        /// Asks the CA server to play the voice message (by its file name) on the user's phone.
        /// </summary>
        public void CallUma(string filePath)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            DataConnectorManager.Instance.CallConnector.PlayVoiceMessage(FileName(filePath));
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// The playback menu's label of a voice message: its file name, e.g. "voice_0001.wav".
        /// </summary>
        public string GetVoiceMessageType(string fileName)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return FileName(fileName);
        }

        /// <summary>
        /// The file name part of a path, whichever separator it uses (the add-in builds Windows
        /// paths, also where '\' is no separator).
        /// </summary>
        private static string FileName(string path)
        {
            return (path ?? string.Empty).Split('\\', '/').Last();
        }
    }
}
