/*
 * Maps each MonthlyTask XML element straight into one entry of the task list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using CalteRel.Model.Task;

namespace CalteRel.Model
{  
    public class MonthlySchedules
    {
        [XmlElement("MonthlyTask")]
        public List<Tasks> MonthlyTask { get; set; }
    }
}
