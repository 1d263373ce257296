/*
 * Serves as the root of the XML config, with one child element per schedule group holding that
 * group's tasks. XmlSerializer leaves a property null when its element is missing from the file.
 */
using System.Xml.Serialization;
using CalteRel.Model;

namespace TestSimpleTaskScheduler.Model.Period
{
    public class TaskScheduleConfig
    {

        [XmlElement("MinutelySchedules")]
        public MinutelySchedules MinutelySchedules { get; set; }

        [XmlElement("HourlySchedules")]
        public HourlySchedules HourlySchedules { get; set; }

        [XmlElement("DailySchedules")]
        public DailySchedules DailySchedules { get; set; }

        [XmlElement("WeeklySchedules")]
        public WeeklySchedules WeeklySchedules { get; set; }

        [XmlElement("MonthlySchedules")]
        public MonthlySchedules MonthlySchedules { get; set; }
    }
}
