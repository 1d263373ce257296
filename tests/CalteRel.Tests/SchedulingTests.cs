/*
 * Checks how the task services turn a start date, time and period into timers. A future start only
 * logs its planned run, and a missing program logs an error instead of an end line. The private
 * period and due-time calculators are reached by reflection and traced through fixed cases. Tests
 * that read the log delete it first, and every check looks for a substring of it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using CalteRel.Model.Task;
using CalteRel.Service;
using Xunit;

namespace CalteRel.Tests
{
    public class SchedulingTests
    {
        /// <summary>
        /// Minute precision, parsed with the invariant culture so the slashes and colons are taken
        /// literally.
        /// </summary>
        const string Format = "yyyy/MM/dd HH:mm";

        [Fact]
        public void AStartInTheFutureWaitsUntilTheStart()
        {
            File.Delete(Beside.LogFile);
            DateTime start = DateTime.Now.AddDays(1);
            Tasks task = new Tasks { TaskName = "later", TaskStartDate = start.ToString("yyyy/MM/dd"), TaskStartTime = start.ToString("HH:mm"), Period = 1 };
            // Both the wait and the period are longer than a Timer takes at once.
            DateTime farStart = start.AddDays(60);
            Tasks farTask = new Tasks { TaskName = "far", TaskStartDate = farStart.ToString("yyyy/MM/dd"), TaskStartTime = farStart.ToString("HH:mm"), Period = 2 };

            // Scheduling only arms the timers, and neither start falls inside the half-second
            // sleep. The log may hold the planned-run lines but no line starting with >>> for
            // either task.
            new MinutelyTaskService("Minutely", "minute").TasksSchdulingCalculation(new List<Tasks> { task });
            new MonthlyTaskService("Monthly", "month").TasksSchdulingCalculation(new List<Tasks> { farTask });
            Thread.Sleep(500);

            // Formatting and parsing back drops the seconds, so the expected text is the
            // minute-precision start that was written into the task.
            DateTime expected = DateTime.ParseExact(start.ToString(Format), Format, CultureInfo.InvariantCulture);
            string log = Beside.ReadLog();
            Assert.Contains("later will run on " + expected, log);
            Assert.Contains("far will run on " + DateTime.ParseExact(farStart.ToString(Format), Format, CultureInfo.InvariantCulture), log);
            Assert.DoesNotContain(">>>later", log);
            Assert.DoesNotContain(">>>far", log);
        }

        [Fact]
        public void AProgramThatCannotStartIsLoggedAsAnError()
        {
            File.Delete(Beside.LogFile);
            // A file that passed validation and was deleted before its run.
            Tasks task = new Tasks { TaskName = "gone", TaskFileAddress = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()), TaskStartDate = "2025/01/01", TaskStartTime = "00:00", Period = 1 };

            new MinutelyTaskService("Minutely", "minute").TasksSchdulingCalculation(new List<Tasks> { task });

            string error = ">>>gone - " + task.TaskFileAddress + " Error: ";
            // Polls every 100 ms up to 50 times, about five seconds, so the failed start must be
            // logged soon after scheduling.
            for (int i = 0; i < 50 && !Beside.ReadLog().Contains(error); i++)
            {
                Thread.Sleep(100);
            }
            Assert.Contains(error, Beside.ReadLog());
            // A program that never started must not get an end line.
            Assert.DoesNotContain(">>>gone - " + task.TaskFileAddress + " End", Beside.ReadLog());
        }

        [Fact]
        public void AMonthlyRepeatFollowsTheCalendarFromTheRunBefore()
        {
            MethodInfo period = typeof(TasksService).GetMethod("PeriodCalculator", BindingFlags.Instance | BindingFlags.NonPublic);

            // One month from 15 February 2025 is 15 March, and February 2025 has 28 days, so the
            // interval is 28 days rather than a fixed length.
            TimeSpan interval = (TimeSpan)period.Invoke(new MonthlyTaskService("", ""), new object[] { new Tasks { Period = 1 }, new DateTime(2025, 2, 15, 8, 0, 0) });

            Assert.Equal(TimeSpan.FromDays(28), interval);
        }

        [Theory]
        [InlineData(typeof(MinutelyTaskService), 10, "2025/01/01 10:00", "2025/01/01 10:25", "2025/01/01 10:30")]
        [InlineData(typeof(MinutelyTaskService), 10, "2025/01/01 10:00", "2025/01/01 10:20", "2025/01/01 10:20")]
        [InlineData(typeof(HourlyTaskService), 3, "2025/01/01 00:00", "2025/01/01 07:30", "2025/01/01 09:00")]
        [InlineData(typeof(HourlyTaskService), 3, "2025/01/01 05:17", "2025/01/01 11:17", "2025/01/01 11:17")]
        [InlineData(typeof(DailyTaskService), 2, "2025/01/01 08:00", "2025/01/06 20:00", "2025/01/07 08:00")]
        [InlineData(typeof(DailyTaskService), 2, "2025/01/01 08:00", "2025/01/05 08:00", "2025/01/05 08:00")]
        [InlineData(typeof(WeeklyTaskService), 1, "2025/01/01 08:00", "2025/01/18 08:00", "2025/01/22 08:00")]
        [InlineData(typeof(WeeklyTaskService), 2, "2025/01/01 08:00", "2025/01/29 08:00", "2025/01/29 08:00")]
        [InlineData(typeof(MonthlyTaskService), 1, "2025/01/31 08:00", "2025/02/10 08:00", "2025/02/28 08:00")]
        [InlineData(typeof(MonthlyTaskService), 1, "2025/01/31 08:00", "2025/03/28 08:00", "2025/03/28 08:00")]
        public void APastStartRunsOnItsNextOccurrence(Type serviceType, int period, string start, string now, string expected)
        {
            TasksService service = (TasksService)Activator.CreateInstance(serviceType, "", "");
            MethodInfo dueTime = typeof(TasksService).GetMethod("TaskDueTimeCalculator", BindingFlags.Instance | BindingFlags.NonPublic);
            DateTime current = DateTime.ParseExact(now, Format, CultureInfo.InvariantCulture);

            // The calculator takes the task, the current time and the start, and returns the wait
            // from now. Now plus that wait must be the first occurrence at or after now. With 10
            // minutes from 10:00, a time of 10:25 gives 10:30, while 10:20 gives a zero wait.
            // Monthly from 31 January, 10 February lands on 28 February, and 28 March then follows
            // from that run, not from the 31st.
            TimeSpan interval = (TimeSpan)dueTime.Invoke(service, new object[] { new Tasks { Period = period }, current, DateTime.ParseExact(start, Format, CultureInfo.InvariantCulture) });

            Assert.Equal(DateTime.ParseExact(expected, Format, CultureInfo.InvariantCulture), current + interval);
        }
    }
}
