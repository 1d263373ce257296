using System;
using System.IO;
using Xunit;

// The config file and the log sit beside the assembly and are shared by every test.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CalteRel.Tests
{
    /// <summary>
    /// The files that the service keeps beside the executable, which is the test assembly's
    /// folder here.
    /// </summary>
    static class Beside
    {
        public static readonly string ConfigFile = Path.Combine(AppContext.BaseDirectory, "CalteRelConfig.xml");
        public static readonly string LogFile = Path.Combine(AppContext.BaseDirectory, "Log", "Log.txt");

        public static string ReadLog()
        {
            return File.Exists(LogFile) ? File.ReadAllText(LogFile) : "";
        }
    }
}
