/*
 * Maps each MinutelyTask XML element straight into one entry of the task list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using CalteRel.Model.Task;

namespace CalteRel.Model
{  
    public class MinutelySchedules
    {
        [XmlElement("MinutelyTask")]
        public List<Tasks> MinutelyTask { get; set; }
    }
}
