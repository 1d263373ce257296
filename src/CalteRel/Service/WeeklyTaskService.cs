/*
 * Supplies week-based rules to the shared timer logic in TasksService, with each period counted as
 * Period times 7 days. For a start already past, it returns the wait until the next whole step
 * after the start. Between runs it gives a fixed span.
 */
using System;
using System.Threading.Tasks;

namespace CalteRel.Service
{
    public class WeeklyTaskService: TasksService
    {
        TimeSpan _delta;
        double _weeklyPeriodDays;
        double _numberOfPeriods;
        double _floorOfTheNumberOfPeriods;
        TimeSpan _interval;
        DateTime _lastStartTaskDateTime;
        public WeeklyTaskService(string taskSchedulingType, string taskPeriodType) : base()
        {
            TaskSchedulingType = taskSchedulingType;
            TaskPeriodType = taskPeriodType;
        }


        protected override TimeSpan TaskDueTimeCalculator(CalteRel.Model.Task.Tasks task, DateTime currentDateTime, DateTime taskDateTime)
        {
            _delta = currentDateTime.Subtract(taskDateTime);
            _weeklyPeriodDays = Convert.ToDouble(task.Period) * 7;
            _numberOfPeriods = _delta.TotalDays / _weeklyPeriodDays;
            _floorOfTheNumberOfPeriods = Math.Floor(_numberOfPeriods);

            // Example: Period 2 gives 14 days. With start 11/04 09:00 and now 11/24 09:00, 20 days
            // make 1.43 periods, floored to 1. The last start was 11/18 and the next is 12/02
            // 09:00, an 8-day wait. Exactly 28 days gives zero, which means run now.
            if (_numberOfPeriods == _floorOfTheNumberOfPeriods)
            {
                _interval = TimeSpan.Zero;
            }
            else
            {
                _lastStartTaskDateTime = taskDateTime.Add(TimeSpan.FromDays(_floorOfTheNumberOfPeriods * _weeklyPeriodDays));
                _interval = _lastStartTaskDateTime.Add(TimeSpan.FromDays(_weeklyPeriodDays)).Subtract(currentDateTime);
            }
            return _interval;
        }

        protected override TimeSpan PeriodCalculator(CalteRel.Model.Task.Tasks task, DateTime runDateTime)
        {
            return TimeSpan.FromDays(Convert.ToDouble(task.Period) * 7);
        }
    }
}
