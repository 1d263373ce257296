/*
 * Declares an abstract subclass of the scheduling base that adds no members.
 */
using CalteRel.Service;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace CalteRel.Model.Task
{  
    public abstract class Test: TasksService
    {

    }

}
