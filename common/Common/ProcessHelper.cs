using System;
using System.Diagnostics;
using System.Reflection;
using Lorvolin.LoggerIF;

namespace Lorvolin.CA.OutlookIntegrationCommon.Common
{
    /// <summary>
    /// Opens files and web pages with the shell: the application or browser the system has for them.
    /// </summary>
    public class ProcessHelper
    {
        #region Fields

        /// <summary>
        /// The only instance.
        /// </summary>
        private static readonly ProcessHelper instance = new ProcessHelper();

        #endregion

        #region Properties

        /// <summary>
        /// Gets the only instance.
        /// </summary>
        public static ProcessHelper Instance
        {
            get { return instance; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Opens the file with the application the system has for its type.
        /// </summary>
        /// <param name="path">Full path of the file.</param>
        /// <returns>True when it opened; false (logged) when not.</returns>
        public bool StartDefaultApplication(string path)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            bool started = ShellExecute(path);
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return started;
        }

        /// <summary>
        /// Opens the URL with the default browser.
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <returns>True when it opened; false (logged) when not.</returns>
        public bool StartDefaultBrowser(string url)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            bool started = ShellExecute(url);
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return started;
        }

        /// <summary>
        /// Hands the file or URL to the shell. Where no opener exists (no association; under Mono
        /// on Linux no xdg-open), Process.Start throws and false is returned.
        /// </summary>
        /// <param name="fileName">File path or URL.</param>
        /// <returns>True when the shell opened it.</returns>
        private bool ShellExecute(string fileName)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            bool started = false;
            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo(fileName);
                startInfo.UseShellExecute = true;
                // Null when the shell handed the file to a running process; it opened all the same.
                using (Process process = Process.Start(startInfo))
                {
                    started = true;
                }
                DebugLog.Instance.Info(MethodBase.GetCurrentMethod(), "Opened " + fileName);
            }
            catch (Exception e)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), "Failed to open " + fileName + ": " + e.Message, e);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return started;
        }

        #endregion
    }
}
