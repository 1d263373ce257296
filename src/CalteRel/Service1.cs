/*
 * Runs as a Windows service. On start it makes sure the XML config exists, loads it, and gives
 * each of the five schedule groups to a matching scheduler. All five groups are validated before
 * any timer is armed. OnStart then returns, and the configured programs start later from timer
 * callbacks on pool threads.
 */
using System;
using System.Xml.Serialization;
using TestSimpleTaskScheduler.Model.Period;
using TestSimpleTaskScheduler.Utility;
using CalteRel.Service;

namespace CalteRel
{
    public partial class Service1 : System.ServiceProcess.ServiceBase
    {
        /// <summary>
        /// This applies the designer settings before the service host uses the instance.
        /// </summary>
        public Service1()
        {
            InitializeComponent();
        }

        protected override void OnStart(string[] args)
        {
            // Any failure, such as a missing section, a null config or bad XML, is logged and
            // thrown again, so the service does not report as started.
            try
            {
                Log.WriteLog(DateTime.Now.ToString() + " ---> Calterel service started");

                // A missing config file is first written as a template, so the read that follows
                // finds one.
                XmlConfigFile.SerializeXmlConfig();
                TaskScheduleConfig taskScheduleConfig=XmlConfigFile.DeserializeXmlConfig();

                // In each constructor, the first argument is the group label for log text and the
                // second is the unit word in the repeat message.
                MinutelyTaskService minutelyTaskService = new MinutelyTaskService("Minutely", "minute");
                HourlyTaskService hourlyTaskService = new HourlyTaskService("Hourly", "hour");
                DailyTaskService dailyTaskService = new DailyTaskService("Daily", "day");
                WeeklyTaskService weeklyTaskService = new WeeklyTaskService("Weekly", "week");
                MonthlyTaskService monthlyTaskService = new MonthlyTaskService("Monthly", "month");

                // A schedule group that is absent from the XML is null here, which throws before
                // any timer is set.
                taskScheduleConfig.MinutelySchedules.MinutelyTask = minutelyTaskService.TasksConfigDataValidation(taskScheduleConfig.MinutelySchedules.MinutelyTask);
                taskScheduleConfig.HourlySchedules.HourlyTask = hourlyTaskService.TasksConfigDataValidation(taskScheduleConfig.HourlySchedules.HourlyTask);
                taskScheduleConfig.DailySchedules.DailyTask = dailyTaskService.TasksConfigDataValidation(taskScheduleConfig.DailySchedules.DailyTask);
                taskScheduleConfig.WeeklySchedules.WeeklyTask =weeklyTaskService.TasksConfigDataValidation(taskScheduleConfig.WeeklySchedules.WeeklyTask);
                taskScheduleConfig.MonthlySchedules.MonthlyTask=monthlyTaskService.TasksConfigDataValidation(taskScheduleConfig.MonthlySchedules.MonthlyTask);
                
                // Each call arms one timer per valid task in its group. An empty group arms
                // nothing.
                minutelyTaskService.TasksSchdulingCalculation(taskScheduleConfig.MinutelySchedules.MinutelyTask);
                hourlyTaskService.TasksSchdulingCalculation(taskScheduleConfig.HourlySchedules.HourlyTask);
                dailyTaskService.TasksSchdulingCalculation(taskScheduleConfig.DailySchedules.DailyTask);
                weeklyTaskService.TasksSchdulingCalculation(taskScheduleConfig.WeeklySchedules.WeeklyTask);
                monthlyTaskService.TasksSchdulingCalculation(taskScheduleConfig.MonthlySchedules.MonthlyTask);
            }
            catch (Exception ex)
            {
                Log.WriteLog(DateTime.Now.ToString() + " ---> " + ex.Message);
                throw;
            }
        }

        protected override void OnStop()
        {
        }
    }
}
