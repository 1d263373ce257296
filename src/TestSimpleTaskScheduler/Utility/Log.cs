/*
 * Appends each given line to Log.txt in a Log folder under the app base directory; callers add
 * their own timestamps. A lock keeps lines from startup and timer threads from interleaving.
 */
using System;
using System.IO;

namespace TestSimpleTaskScheduler.Utility
{
    public static class Log
    {
        static string logFileDirectory = AppContext.BaseDirectory + @"\\Log";
        static string logFileAddress = Path.Combine(logFileDirectory, "Log.txt");

        static object _thisLock;

        static Log()
        {
            _thisLock= new object();
            if (!Directory.Exists(logFileDirectory))
            {
                Directory.CreateDirectory(logFileDirectory);
                // The file is made here only with a new folder; AppendAllText creates a missing
                // file anyway.
                if (!File.Exists(logFileAddress))
                {
                    File.Create(logFileAddress).Close();
                }
            }
        }

        public static void WriteLog(string text)
        {
            lock (_thisLock)
            {
                File.AppendAllText(logFileAddress, text + Environment.NewLine);
            }
        }
    }
}
