/*
 * Maps each WeeklyTask XML element straight into one entry of the task list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using CalteRel.Model.Task;

namespace CalteRel.Model
{  
    public class WeeklySchedules
    {
        [XmlElement("WeeklyTask")]
        public List<Tasks> WeeklyTask { get; set; }
    }
}
