using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace Utility
{
    /// <summary>
    /// Writes the program's log to the console and to a file under the user's local application data.
    /// </summary>
    public static class LogHelper
    {
        public enum LogType
        {
            INFO,
            WARN,
            ERROR
        }

        private static readonly object logLock = new object();

        private static readonly string logFile = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TordeVik", "TordeVik.log");

        /// <summary>
        /// Writes one line with the time, the type, the calling method and the message.
        /// </summary>
        /// <param name="type">Log type</param>
        /// <param name="message">Message</param>
        /// <param name="methodName">Calling method, filled in by the compiler when not given</param>
        public static void WriteLog(LogType type, string message, [CallerMemberName] string methodName = "")
        {
            string line = $"{DateTime.Now:yyyy/MM/dd HH:mm:ss.fff} [{type}] {methodName}: {message}";
            lock (logLock)
            {
                Console.WriteLine(line);
                try
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(logFile));
                    File.AppendAllText(logFile, line + Environment.NewLine);
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"Cannot write the log file '{logFile}': {ex.Message}");
                }
            }
        }
    }
}
