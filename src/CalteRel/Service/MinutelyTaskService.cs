/*
 * Supplies the minute-based rules to the shared timer logic in TasksService. For a start already
 * past, it returns the wait until the next moment a whole number of Period-minute steps after the
 * start. Between runs it gives a fixed Period-minute span.
 */
using System;
using System.Threading.Tasks;

namespace CalteRel.Service
{
    public class MinutelyTaskService: TasksService
    {
        TimeSpan _delta;
        double _numberOfPeriods;
        double _floorOfTheNumberOfPeriods;
        TimeSpan _interval;
        DateTime _lastStartTaskDateTime;
        public MinutelyTaskService(string taskSchedulingType, string taskPeriodType) : base()
        {
            TaskSchedulingType = taskSchedulingType;
            TaskPeriodType = taskPeriodType;
        }


        protected override TimeSpan TaskDueTimeCalculator(CalteRel.Model.Task.Tasks task, DateTime currentDateTime, DateTime taskDateTime)
        {

            _delta = currentDateTime.Subtract(taskDateTime);
            _numberOfPeriods = _delta.TotalMinutes / task.Period;
            _floorOfTheNumberOfPeriods = Math.Floor(_numberOfPeriods);

            // Example: Period 5, start 08:00, now 08:07. That is 7 minutes, so 1.4 periods,
            // floored to 1. The last start was 08:05 and the next is 08:10, a 3-minute wait.
            // Exactly 08:10 gives zero, which means run now.
            if (_numberOfPeriods == _floorOfTheNumberOfPeriods)
            {
                _interval = TimeSpan.Zero;
            }
            else
            {
                _lastStartTaskDateTime = taskDateTime.Add(TimeSpan.FromMinutes(_floorOfTheNumberOfPeriods * task.Period));
                _interval = _lastStartTaskDateTime.Add(TimeSpan.FromMinutes(task.Period)).Subtract(currentDateTime);
            }
            return _interval;
        }

        protected override TimeSpan PeriodCalculator(CalteRel.Model.Task.Tasks task, DateTime runDateTime)
        {
            return TimeSpan.FromMinutes(task.Period);
        }
    }
}
