/*
 * Supplies the hour-based rules to the shared timer logic in TasksService. For a start already
 * past, it returns the wait until the next moment a whole number of Period-hour steps after the
 * start. Between runs it gives a fixed Period-hour span.
 */
using System;
using System.Threading.Tasks;

namespace CalteRel.Service
{
    public class HourlyTaskService: TasksService
    {
        TimeSpan _delta;
        double _numberOfPeriods;
        double _floorOfTheNumberOfPeriods;
        TimeSpan _interval;
        DateTime _lastStartTaskDateTime;
        public HourlyTaskService(string taskSchedulingType, string taskPeriodType) : base()
        {
            TaskSchedulingType = taskSchedulingType;
            TaskPeriodType = taskPeriodType;
        }


        protected override TimeSpan TaskDueTimeCalculator(CalteRel.Model.Task.Tasks task, DateTime currentDateTime, DateTime taskDateTime)
        {

            _delta = currentDateTime.Subtract(taskDateTime);
            _numberOfPeriods = _delta.TotalHours / task.Period;
            _floorOfTheNumberOfPeriods = Math.Floor(_numberOfPeriods);

            // Example: Period 2, start 08:00, now 10:30. That is 2.5 hours, so 1.25 periods,
            // floored to 1. The last start was 10:00 and the next is 12:00, a wait of 1 hour 30
            // minutes. Exactly 4 hours after the start gives zero, which means run now.
            if (_numberOfPeriods == _floorOfTheNumberOfPeriods)
            {
                _interval = TimeSpan.Zero;
            }
            else
            {
                _lastStartTaskDateTime = taskDateTime.Add(TimeSpan.FromHours(_floorOfTheNumberOfPeriods * task.Period));
                _interval = _lastStartTaskDateTime.Add(TimeSpan.FromHours(task.Period)).Subtract(currentDateTime);
            }
            return _interval;
        }

        protected override TimeSpan PeriodCalculator(CalteRel.Model.Task.Tasks task, DateTime runDateTime)
        {
            return TimeSpan.FromHours(task.Period);
        }
    }
}
