/*
 * Maps each HourlyTask XML element straight into one entry of the task list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using CalteRel.Model.Task;

namespace CalteRel.Model
{  
    public class HourlySchedules
    {
        [XmlElement("HourlyTask")]
        public List<Tasks> HourlyTask { get; set; }
    }
}
