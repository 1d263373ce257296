/*
 * Supplies the day-based rules to the shared timer logic in TasksService. For a start already
 * past, it returns the wait until the next moment a whole number of Period-day steps after the
 * start. Between runs it gives a fixed Period-day span.
 */
using System;
using System.Threading.Tasks;

namespace CalteRel.Service
{
    public class DailyTaskService: TasksService
    {
        TimeSpan _delta;
        double _numberOfPeriods;
        double _floorOfTheNumberOfPeriods;
        TimeSpan _interval;
        DateTime _lastStartTaskDateTime;
        public DailyTaskService(string taskSchedulingType, string taskPeriodType) : base()
        {
            TaskSchedulingType = taskSchedulingType;
            TaskPeriodType = taskPeriodType;
        }


        protected override TimeSpan TaskDueTimeCalculator(CalteRel.Model.Task.Tasks task, DateTime currentDateTime, DateTime taskDateTime)
        {
            _delta = currentDateTime.Subtract(taskDateTime);
            _numberOfPeriods = _delta.TotalDays / task.Period;
            _floorOfTheNumberOfPeriods = Math.Floor(_numberOfPeriods);

            // Example: Period 2, start 11/10 08:00, now 11/13 20:00. That is 3.5 days, so 1.75
            // periods, floored to 1. The last start was 11/12 08:00 and the next is 11/14 08:00, a
            // 12-hour wait. A delta of exactly 4 days gives zero, which means run now.
            if (_numberOfPeriods == _floorOfTheNumberOfPeriods)
            {
                _interval = TimeSpan.Zero;
            }
            else
            {
                _lastStartTaskDateTime = taskDateTime.Add(TimeSpan.FromDays(_floorOfTheNumberOfPeriods * task.Period));
                _interval = _lastStartTaskDateTime.Add(TimeSpan.FromDays(task.Period)).Subtract(currentDateTime);
            }
            return _interval;
        }

        protected override TimeSpan PeriodCalculator(CalteRel.Model.Task.Tasks task, DateTime runDateTime)
        {
            return TimeSpan.FromDays(task.Period);
        }
    }
}
