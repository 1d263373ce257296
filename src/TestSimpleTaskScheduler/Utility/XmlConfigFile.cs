/*
 * Handles CalteRelConfig.xml in the app base directory. OnStart calls SerializeXmlConfig first,
 * which writes a template only when the file is missing and leaves an existing file alone. It then
 * calls DeserializeXmlConfig, which returns null when there is no file. One XmlSerializer for the
 * root type serves both directions, so the template and the file that is read share one layout.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using TestSimpleTaskScheduler.Model.Period;

namespace TestSimpleTaskScheduler.Utility
{
    static class XmlConfigFile
    {
        /// <summary>
        /// The serializer is built once for the root type and reused for both writing and reading.
        /// </summary>
        static XmlSerializer xmlSerializer = new XmlSerializer(typeof(TaskScheduleConfig));
        /// <summary>
        /// The config sits next to the program, under the same base directory as the log folder.
        /// </summary>
        static string xmlConfigFileAddress = Path.Combine(AppContext.BaseDirectory,"CalteRelConfig.xml");
        public static void SerializeXmlConfig()
        {
            // An existing file is never rewritten, so edits to it survive restarts.
            if(!File.Exists(xmlConfigFileAddress))
            {
                // The template has one placeholder entry in each of the five groups, so every
                // group element and its task fields appear in the new file, ready to edit.
                TaskScheduleConfig taskScheduleConfig = new TaskScheduleConfig
                {
                    MinutelySchedules=new CalteRel.Model.MinutelySchedules()
                    {
                        MinutelyTask = new List<CalteRel.Model.Task.Tasks>()
                        {
                            new CalteRel.Model.Task.Tasks()
                            {
                                // Each placeholder has a whitespace name, a whitespace path, a
                                // false status and a period of 0. Validation rejects it and logs
                                // why, so a fresh template schedules nothing until it is edited.
                                TaskName=" ",
                                TaskFileAddress=" ",
                                TaskStatus=false,
                                Period=0,
                                TaskStartDate=DateTime.Now.ToShortDateString(),
                                TaskStartTime=DateTime.Now.ToString("HH:mm")
                            }
                        }
                    },

                    HourlySchedules= new CalteRel.Model.HourlySchedules()
                    {
                         HourlyTask=new List<CalteRel.Model.Task.Tasks>()
                         {
                            new CalteRel.Model.Task.Tasks()
                            {
                                TaskName=" ",
                                TaskFileAddress=" ",
                                TaskStatus=false,
                                Period=0,
                                TaskStartDate=DateTime.Now.ToShortDateString(),
                                TaskStartTime=DateTime.Now.ToString("HH:mm")
                            }
                         }
                    },

                    DailySchedules= new CalteRel.Model.DailySchedules()
                    {
                        DailyTask=new List<CalteRel.Model.Task.Tasks>()
                        {
                            new CalteRel.Model.Task.Tasks()
                            {
                                // This path has two spaces instead of one. Any whitespace-only
                                // value is rejected in the same way.
                                TaskName=" ",
                                TaskFileAddress="  ",
                                TaskStatus=false,
                                Period=0,
                                TaskStartDate=DateTime.Now.ToShortDateString(),
                                TaskStartTime=DateTime.Now.ToString("HH:mm")
                            }
                        }
                    },

                    WeeklySchedules= new CalteRel.Model.WeeklySchedules()
                    {
                        WeeklyTask=new List<CalteRel.Model.Task.Tasks>()
                        {
                            new CalteRel.Model.Task.Tasks()
                            {
                                TaskName="  ",
                                TaskFileAddress="  ",
                                TaskStatus=false,
                                Period=0,
                                TaskStartDate=DateTime.Now.ToShortDateString(),
                                TaskStartTime=DateTime.Now.ToString("HH:mm")
                            }
                        }
                    },

                    MonthlySchedules= new CalteRel.Model.MonthlySchedules()
                    {
                        MonthlyTask=new List<CalteRel.Model.Task.Tasks>()
                        {
                            new CalteRel.Model.Task.Tasks()
                            {
                                TaskName="  ",
                                TaskFileAddress="  ",
                                TaskStatus=false,
                                Period=0,
                                TaskStartDate=DateTime.Now.ToShortDateString(),
                                TaskStartTime=DateTime.Now.ToString("HH:mm")
                            }
                        }
                    },
                };
                // File.Create makes the new file, and the using block closes it even if Serialize
                // throws.
                using (FileStream myConfigFile=File.Create(xmlConfigFileAddress))
                {
                    Log.WriteLog(DateTime.Now.ToString() + " ---> Create xml config file");
                    Log.WriteLog(DateTime.Now.ToString() + " ---> Serailize default configs");
                    Log.WriteLog(DateTime.Now.ToString() + " ---> insert default serailized config into xml config file");
                    // The log lines come before this call, so they are written even when
                    // serialization fails.
                    xmlSerializer.Serialize(myConfigFile,taskScheduleConfig);
                }
            }
        }

        /// <summary>
        /// This returns null when the file is absent, and otherwise the loaded root with any
        /// missing group left null.
        /// </summary>
        public static TaskScheduleConfig DeserializeXmlConfig()
        {
            TaskScheduleConfig taskScheduleConfig =null;
            if(File.Exists(xmlConfigFileAddress))
            {
                Log.WriteLog(DateTime.Now.ToString() + " ---> Open xml config file");
                Log.WriteLog(DateTime.Now.ToString() + " ---> Deserilize xml configs");
                // The stream is closed even when Deserialize throws.
                using (FileStream xmlConfigFile = File.Open(xmlConfigFileAddress, FileMode.Open))
                {
                    // Malformed XML makes Deserialize throw InvalidOperationException, which
                    // passes up to the caller.
                    taskScheduleConfig = xmlSerializer.Deserialize(xmlConfigFile) as TaskScheduleConfig;
                }
            }
            return taskScheduleConfig;
        }

    }
}
