/*
 * Maps each MinutelyTask element in a Schedules node to one task in a list.
 */
using CalteRel.Model.Task;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace CalteRel.Model.Period
{
    public class Schedules
    {
        [XmlElement("MinutelyTask")]
        public List<Tasks> MinutelyTask { get; set; }
    }
}
