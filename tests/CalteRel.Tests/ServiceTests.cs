/*
 * Starts the service as its host would, through a subclass that exposes OnStart, then reads back
 * the config file and log kept beside the assembly. With no config, the first start writes a
 * template with the five groups and rejects its placeholders. A config holding one due minutely
 * task gets its shell script run by the timer and is left untouched. A config lacking groups makes
 * the start throw and log the error.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Xunit;

namespace CalteRel.Tests
{
    public class ServiceTests
    {
        /// <summary>
        /// Reaches the protected OnStart as the service host does.
        /// </summary>
        class StartableService : Service1
        {
            public void Start()
            {
                OnStart(new string[0]);
            }
        }

        static readonly string[] Groups = { "Minutely", "Hourly", "Daily", "Weekly", "Monthly" };

        /// <summary>
        /// xUnit builds a new instance for each test, so every test begins without a config or log.
        /// </summary>
        public ServiceTests()
        {
            File.Delete(Beside.ConfigFile);
            File.Delete(Beside.LogFile);
        }

        [Fact]
        public void FirstStartWritesTheTemplateAndRejectsEveryPlaceholder()
        {
            new StartableService().Start();

            XElement root = XElement.Load(Beside.ConfigFile);
            Assert.Equal(Groups.Select(g => g + "Schedules"), root.Elements().Select(e => e.Name.LocalName));
            string log = Beside.ReadLog();
            foreach (string group in Groups)
            {
                Assert.Contains(group + " task(s) not found", log);
            }
        }

        [Fact]
        public void ATaskDueNowIsStartedByItsTimerAndTheConfigIsLeftAsItIs()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            string script = Path.Combine(folder, "job.sh");
            string output = Path.Combine(folder, "out.txt");
            // The script writes a .part file and renames it, so out.txt only appears with its full
            // content.
            File.WriteAllText(script, "#!/bin/sh\necho ran > " + output + ".part && mv " + output + ".part " + output + "\n");
            // Needs a Unix-like system with chmod and /bin/sh.
            System.Diagnostics.Process.Start("chmod", "+x " + script).WaitForExit();
            // A start yesterday with a period of one minute is due on every whole minute.
            string config = "<TaskScheduleConfig><MinutelySchedules><MinutelyTask><TaskName>now</TaskName>"
                + "<TaskFileAddress>" + script + "</TaskFileAddress><TaskStatus>true</TaskStatus>"
                + "<TaskStartDate>" + DateTime.Now.AddDays(-1).ToString("yyyy/MM/dd") + "</TaskStartDate>"
                + "<TaskStartTime>00:00</TaskStartTime><Period>1</Period></MinutelyTask></MinutelySchedules>"
                + "<HourlySchedules/><DailySchedules/><WeeklySchedules/><MonthlySchedules/></TaskScheduleConfig>";
            File.WriteAllText(Beside.ConfigFile, config);

            new StartableService().Start();
            DateTime started = DateTime.Now;

            // Exactly one planned-run line must exist for the task, and the text after "will run
            // on " is its first run time.
            string runOn = Beside.ReadLog().Split('\n').Single(l => l.Contains("now will run on ")).Split(new[] { "will run on " }, StringSplitOptions.None)[1];
            // Starting yesterday with whole-minute repeats makes the task due at once, so the
            // first run is not after OnStart returned.
            Assert.True(DateTime.Parse(runOn) <= started, "first run at " + runOn);
            string end = ">>>now - " + script + " End";
            // Waits up to ten seconds for both the output file and the end line.
            for (int i = 0; i < 100 && !(File.Exists(output) && Beside.ReadLog().Contains(end)); i++)
            {
                Thread.Sleep(100);
            }
            Assert.Equal("ran\n", File.ReadAllText(output));
            Assert.Contains(">>>now - " + script + " Run", Beside.ReadLog());
            Assert.Contains(end, Beside.ReadLog());
            Assert.Equal(config, File.ReadAllText(Beside.ConfigFile));
        }

        [Fact]
        public void AnAbsentGroupIsLoggedAndStopsTheStart()
        {
            // Only two of the five groups are present, and the minutely one is empty.
            File.WriteAllText(Beside.ConfigFile, "<TaskScheduleConfig><MinutelySchedules/><DailySchedules/></TaskScheduleConfig>");

            Assert.Throws<NullReferenceException>(() => new StartableService().Start());

            string log = Beside.ReadLog();
            Assert.Contains("Minutely task(s) not found", log);
            Assert.Contains("Object reference not set to an instance of an object", log);
            // The exception escapes before the daily group is processed, although that group is
            // present.
            Assert.DoesNotContain("daily task(s) config data", log);
        }
    }
}
