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
        /// The repeat interval is counted on the calendar from the run it follows. For example, a
        /// period of 1 gives 31 days after a run on Jan 15, and 28 days after a run on Feb 15.
        /// </summary>
        protected override TimeSpan PeriodCalculator(CalteRel.Model.Task.Tasks task, DateTime runDateTime)
        {
            return runDateTime.AddMonths(task.Period).Subtract(runDateTime);
        }
    }
}
