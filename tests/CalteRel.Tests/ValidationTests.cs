/*
 * Runs one list through the daily validation, where each bad task breaks a single field of an
 * otherwise valid task. The check is that only the first valid task survives, while every
 * rejection logs its reason and a removal line.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CalteRel.Model.Task;
using CalteRel.Service;
using Xunit;

namespace CalteRel.Tests
{
    public class ValidationTests
    {
        /// <summary>
        /// The base task passes every check: its file is the test assembly itself, so it exists,
        /// and its date and time follow yyyy/MM/dd and HH:mm. The change is applied afterwards.
        /// </summary>
        static Tasks Task(string name, Action<Tasks> change = null)
        {
            Tasks task = new Tasks
            {
                TaskName = name,
                TaskFileAddress = typeof(ValidationTests).Assembly.Location,
                TaskStatus = true,
                TaskStartDate = "2024/11/13",
                TaskStartTime = "21:38",
                Period = 1
            };
            change?.Invoke(task);
            return task;
        }

        [Fact]
        public void EachCheckDropsItsTaskAndLogsItsReasonAndAValidTaskStays()
        {
            File.Delete(Beside.LogFile);
            // The bad tasks stand in a row, so each removal is followed by another.
            List<Tasks> tasks = new List<Tasks>
            {
                Task("valid"),
                Task(" "),
                Task("blankFile", t => t.TaskFileAddress = " "),
                Task("noFile", t => t.TaskFileAddress = t.TaskFileAddress + ".missing"),
                Task("badDate", t => t.TaskStartDate = "13/11/2024"),
                Task("badTime", t => t.TaskStartTime = "9:38"),
                Task("off", t => t.TaskStatus = false),
                Task("noPeriod", t => t.Period = 0),
                Task("valid")
            };

            List<Tasks> valid = new DailyTaskService("Daily", "day").TasksConfigDataValidation(tasks);

            // The second task named valid is dropped as a repeat, leaving one.
            Assert.Equal("valid", Assert.Single(valid).TaskName);
            string log = Beside.ReadLog();
            Assert.Contains("Daily task valid has valid config data", log);
            // The blank name sits between the spaces, so three spaces separate task and name.
            Assert.Contains("Daily task   name is null or white space", log);
            Assert.Contains("Daily task blankFile file address is null or white space", log);
            Assert.Contains("Daily task noFile file address is not valid", log);
            Assert.Contains("Daily task badDate start date is not in valid format", log);
            // 9:38 lacks the two-digit hour of the base 21:38.
            Assert.Contains("Daily task badTime start time is not in valid format", log);
            Assert.Contains("Daily task off is not true", log);
            Assert.Contains("Daily task noPeriod period is zero or less than zero", log);
            Assert.Contains("Daily task valid name is repeated", log);
            // The duplicate valid is listed too, because a repeat is removed like any other
            // failure.
            foreach (string name in new[] { " ", "blankFile", "noFile", "badDate", "badTime", "off", "noPeriod", "valid" })
            {
                Assert.Contains("Daily task " + name + " removed from task list", log);
            }
        }
    }
}
