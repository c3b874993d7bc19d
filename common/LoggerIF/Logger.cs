using System;
using System.Configuration;
using System.IO;
using System.Reflection;

namespace Lorvolin.LoggerIF
{
    /// <summary>
    /// Writes one line per entry (time, level, method, message) to a log file in the folder named
    /// by the "LogFolder" application setting (the user's local application data when unset).
    /// </summary>
    public class Logger
    {
        private readonly object lockObject = new object();
        private readonly string filePath;

        /// <summary>
        /// Reads the log folder from the settings and creates it.
        /// </summary>
        public Logger(string fileName)
        {
            string folder = ConfigurationManager.AppSettings["LogFolder"];
            if (string.IsNullOrEmpty(folder))
            {
                folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Lorvolin", "Logs");
            }
            filePath = Path.Combine(folder, fileName);
            try
            {
                Directory.CreateDirectory(folder);
            }
            catch (Exception)
            {
                // Logging must never break the caller; Write fails and skips each line.
            }
        }

        public void Enter(MethodBase method)
        {
            Write("ENTER", method, string.Empty);
        }

        public void Exit(MethodBase method)
        {
            Write("EXIT", method, string.Empty);
        }

        public void Info(MethodBase method, string message)
        {
            Write("INFO", method, message);
        }

        public void Info(MethodBase method, object data, string message)
        {
            Write("INFO", method, data + message);
        }

        public void Warning(MethodBase method, string message)
        {
            Write("WARNING", method, message);
        }

        public void Warning(MethodBase method, string message, Exception exception)
        {
            Write("WARNING", method, message + Environment.NewLine + exception);
        }

        public void Error(MethodBase method, string message)
        {
            Write("ERROR", method, message);
        }

        public void Error(MethodBase method, string message, Exception exception)
        {
            Write("ERROR", method, message + Environment.NewLine + exception);
        }

        public void Fatal(MethodBase method, string message, Exception exception)
        {
            Write("FATAL", method, message + Environment.NewLine + exception);
        }

        private void Write(string level, MethodBase method, string message)
        {
            string methodName = (null != method) ? method.DeclaringType + "." + method.Name : string.Empty;
            string line = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2} {3}{4}",
                DateTime.Now, level, methodName, message, Environment.NewLine);
            try
            {
                lock (lockObject)
                {
                    File.AppendAllText(filePath, line);
                }
            }
            catch (Exception)
            {
                // Logging must never break the caller.
            }
        }
    }

    /// <summary>
    /// Trace log: method entry and exit, information.
    /// </summary>
    public static class DebugLog
    {
        private static readonly Logger instance = new Logger("Debug.log");

        public static Logger Instance
        {
            get { return instance; }
        }
    }

    /// <summary>
    /// Error log: warnings, errors and fatal errors.
    /// </summary>
    public static class ErrorLog
    {
        private static readonly Logger instance = new Logger("Error.log");

        public static Logger Instance
        {
            get { return instance; }
        }
    }
}
