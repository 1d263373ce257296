/*
 * Holds one configured task: name, program path, a status that validation requires true, start
 * date and time as text, and a period count.
 */
using CalteRel.Service;
using System.Xml.Serialization;

namespace CalteRel.Model.Task
{  
    public class Tasks
    {
        public string TaskName { get; set; }
        public string TaskFileAddress { get; set; }
        public bool TaskStatus { get; set; }
        public string TaskStartDate { get; set; }
        public string TaskStartTime { get; set; }
        public int Period { get; set; }

    }

}
