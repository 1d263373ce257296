using System;
using System.Threading.Tasks;

namespace CalteRel.Service
{
    /// <summary>
    /// Months vary in length, so occurrences are stepped with AddMonths instead of a fixed number
    /// of days.
    /// </summary>
    public class MonthlyTaskService: TasksService
    {
        TimeSpan _interval;
        public MonthlyTaskService(string taskSchedulingType, string taskPeriodType) : base()
        {
            TaskSchedulingType = taskSchedulingType;
            TaskPeriodType = taskPeriodType;
        }


        protected override TimeSpan TaskDueTimeCalculator(CalteRel.Model.Task.Tasks task, DateTime currentDateTime, DateTime taskDateTime)
        {
            // This steps forward from the start until it reaches or passes now. For example, a
            // start of Jan 31 with period 1 gives Feb 28 or 29, and each later step keeps that day
            // of the month.
            for(; taskDateTime < currentDateTime; taskDateTime=taskDateTime.AddMonths(task.Period))
            {

            }

            if(taskDateTime==currentDateTime)
            {
                _interval = TimeSpan.Zero;
            }
            else
            {
                _interval = taskDateTime.Subtract(currentDateTime);
            }
            return _interval;
        }

        /// <summary>
        /// The repeat interval is fixed from today's calendar. For example, on Jan 15 a period of 1
        /// gives 31 days, and every later tick uses that same 31 days.
        /// </summary>
        protected override TimeSpan PeriodCalculator(CalteRel.Model.Task.Tasks task)
        {
            DateTime _datetimeafterperiod = DateTime.Now;
            _datetimeafterperiod = _datetimeafterperiod.AddMonths(task.Period);
            return _datetimeafterperiod.Subtract(DateTime.Now);
        }
    }
}
