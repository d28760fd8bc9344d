using System;
using System.IO;
using System.Threading;
using ZALRELIN.Configuration;

namespace ZALRELIN.Common
{
    /// <summary>
    /// Appends lines to the day's log file, &lt;MyAppDataPath&gt;/Log/yyyy-MM-dd.log. A log that
    /// cannot be written is dropped, so logging never breaks the caller.
    /// </summary>
    public static class Loger
    {
        private static readonly object syncRoot = new object();

        private static string LogFilePath
        {
            get { return Path.Combine(BaseConfig.MyAppDataPath, "Log", DateTime.Now.ToString("yyyy-MM-dd") + ".log"); }
        }

        public static void WriteLine(string message)
        {
            WriteLine(message, LogLevel.Info);
        }

        public static void WriteLine(string message, Exception ex)
        {
            WriteLine(message + " " + ex, LogLevel.Error);
        }

        public static void WriteLine(string message, LogLevel level)
        {
            string line = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] [{2}] {3}{4}",
                DateTime.Now, Thread.CurrentThread.ManagedThreadId, level, message, Environment.NewLine);
            lock (syncRoot)
            {
                try
                {
                    string path = LogFilePath;
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    File.AppendAllText(path, line);
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
        }

        public static void Write(Exception ex)
        {
            WriteLine(Convert.ToString(ex), LogLevel.Error);
        }

        public static void Write(string message, Exception ex)
        {
            WriteLine(message, ex);
        }

        public static void Write(string message, LogLevel level)
        {
            WriteLine(message, level);
        }

        public static void Error(string message)
        {
            WriteLine(message, LogLevel.Error);
        }

        public static void Error(string message, Exception ex)
        {
            WriteLine(message, ex);
        }

        public static void Trace(string message)
        {
            WriteLine(message, LogLevel.Trace);
        }
    }
}
