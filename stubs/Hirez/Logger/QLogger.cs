using System;
using System.IO;

namespace Hirez.Logger
{
    /// <summary>
    /// Appends timestamped lines to one log file in a folder.
    /// </summary>
    public class QLogger
    {
        private readonly bool Enabled;
        private readonly string LogFile;

        /// <param name="enabled">false writes nothing</param>
        /// <param name="folder">where the log file goes, made with it</param>
        /// <param name="fileName">the log file's name; null names it from the prefix and the time the logger was made</param>
        /// <param name="prefix">the start of the log file's name</param>
        public QLogger(bool enabled, string folder, string fileName, string prefix)
        {
            Enabled = enabled;
            LogFile = Path.Combine(folder, fileName ?? prefix + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".log");
            Write("INFO", "LOGGER", "Log opened");
        }

        public void LogInfo(string module, string message)
        {
            Write("INFO", module, message);
        }

        public void LogWarning(string module, string message)
        {
            Write("WARNING", module, message);
        }

        public void LogError(string module, string message)
        {
            Write("ERROR", module, message);
        }

        private void Write(string level, string module, string message)
        {
            if (!Enabled)
            {
                return;
            }
            lock (this)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(LogFile));
                File.AppendAllText(LogFile, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + level + " [" + module + "] " + message + Environment.NewLine);
            }
        }
    }
}
