/*
 * Maps each DailyTask XML element straight into one entry of the task list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using CalteRel.Model.Task;

namespace CalteRel.Model
{  
    public class DailySchedules
    {
        [XmlElement("DailyTask")]
        public List<Tasks> DailyTask { get; set; }
    }
}
