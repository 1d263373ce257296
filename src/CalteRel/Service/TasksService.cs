/*
 * Serves as the base of the period-specific schedulers. A caller first passes a group's list to
 * TasksConfigDataValidation, which logs each problem and drops bad entries in place, and then
 * passes that same list to TasksSchdulingCalculation. That method works out each task's first run
 * from its configured start, asking the subclass when the start has already passed, and gives each
 * task its own one-shot Timer. The timer callback starts the program once it is due, moves the
 * stored run time forward with the subclass's PeriodCalculator, and re-arms the timer for the next
 * run.
 */
using TestSimpleTaskScheduler.Utility;
using System.Collections.Generic;
using System.Diagnostics;
using System;
using CalteRel.Model.Task;
using System.Globalization;
using System.Security.AccessControl;
using System.IO;
using System.Threading;
using CalteRel.Model;

namespace CalteRel.Service
{
    public abstract class TasksService
    {
        /// <summary>
        /// Maps each task name to the task and its Timer, so every timer stays reachable from this
        /// service instance.
        /// </summary>
        Dictionary<string, Tuple<Tasks, Timer>> _taskAndRelatedTimer;
        /// <summary>
        /// These are scratch values that each pass of the scheduling loop overwrites.
        /// </summary>
        DateTime _currentDateTime;
        DateTime _taskDateTime;
        // A Timer takes at most 4294967294 ms (about 49.7 days) before it fires.
        static readonly TimeSpan _maxTimerInterval = TimeSpan.FromMilliseconds(4294967294);
        /// <summary>
        /// This is a group label used in log text, such as "Minutely"; a subclass constructor sets
        /// it.
        /// </summary>
        protected string TaskSchedulingType { get; set; }
        /// <summary>
        /// This is the unit word used in the repeat log line, such as "minute".
        /// </summary>
        protected string TaskPeriodType { get; set; }
        public TasksService()
        {
        }

        /// <summary>
        /// Every check runs for each entry, so one entry can log several problems before it is
        /// dropped. The caller's list itself is changed and then returned.
        /// </summary>
        public List<Tasks> TasksConfigDataValidation(List<Tasks> tasks)
        {
            // TaskSchedulingType must already be set at this point, because ToLower is called on
            // it.
            Log.WriteLog(DateTime.Now.ToString() + " ---> Preparing for validation " + TaskSchedulingType.ToLower() + " task(s) config data");
            bool _isValid = true;
            // The bound reads tasks.Count on each pass, so removals shrink it as the loop goes.
            for (int i = 0; i <= tasks.Count - 1; i++)
            {
                if (string.IsNullOrWhiteSpace(tasks[i].TaskName))
                {
                    Log.WriteLog(DateTime.Now.ToString() + " ---> " + TaskSchedulingType +" task " + tasks[i].TaskName + " name is null or white space");
                    _isValid = false;
                }
                else
                {
                    // The timers are kept by name, so a name that an earlier task of the group
                    // already has is rejected.
                    if (tasks.FindIndex(t => t.TaskName == tasks[i].TaskName) < i)
                    {
                        // FindIndex looks only at the entries still kept, so if an earlier copy
                        // was already removed for another error, this copy counts as the first and
                        // stays.
                        Log.WriteLog(DateTime.Now.ToString() + " ---> " + TaskSchedulingType + " task " + tasks[i].TaskName + " name is repeated");
                        _isValid = false;
                    }
                }
                if (string.IsNullOrWhiteSpace(tasks[i].TaskFileAddress))
                {
                    Log.WriteLog(DateTime.Now.ToString() + " ---> " + TaskSchedulingType + " task " + tasks[i].TaskName + " file address is null or white space");
                    _isValid = false;
                }
                else
                {
                    if (!File.Exists(tasks[i].TaskFileAddress))
                    {
                        Log.WriteLog(DateTime.Now.ToString() + " ---> "+ TaskSchedulingType + " task " + tasks[i].TaskName + " file address is not valid");
                        _isValid = false;
                    }
                }
                if (string.IsNullOrWhiteSpace(tasks[i].TaskStartDate))
                {
                    Log.WriteLog(DateTime.Now.ToString() + " ---> " + TaskSchedulingType + " task " + tasks[i].TaskName + " start date is null or white space");
                    _isValid = false;
                }
                else
                {
                    // The invariant culture with an exact pattern means "2024/11/13" passes, while
                    // forms such as "2024-11-13" or "13/11/2024" fail.
                    if (!DateTime.TryParseExact(tasks[i].TaskStartDate, "yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out _))
                    {
                        Log.WriteLog(DateTime.Now.ToString() + " ---> " + TaskSchedulingType + " task " + tasks[i].TaskName + " start date is not in valid format (valid example 2024/11/13).");
                        _isValid = false;
                    }
                }
                if (string.IsNullOrWhiteSpace(tasks[i].TaskStartTime))
                {
                    Log.WriteLog(DateTime.Now.ToString() + " ---> " + TaskSchedulingType + " task " + tasks[i].TaskName + " start time is null or white space");
                    _isValid = false;
                }
                else
                {
                    // HH is the 24-hour clock, so "21:38" passes and "9:38 PM" fails.
                    if (!DateTime.TryParseExact(tasks[i].TaskStartTime, "HH:mm", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out _))
                    {
                        Log.WriteLog(DateTime.Now.ToString() + " ---> " + TaskSchedulingType + " task " + tasks[i].TaskName + " start time is not in valid format (valid example 21:38).");
                        _isValid = false;
                    }
                }
                if (string.IsNullOrWhiteSpace(tasks[i].TaskStatus.ToString()))
                {
                    Log.WriteLog(DateTime.Now.ToString() + " ---> " + TaskSchedulingType + " task " + tasks[i].TaskName + " status is null or white space");
                    _isValid = false;
                }
                else
                {
                    if (!tasks[i].TaskStatus)
                    {
                        // A false status takes the task off the list, so the status works as an on
                        // switch.
                        Log.WriteLog(DateTime.Now.ToString() + " ---> " + TaskSchedulingType + " task " + tasks[i].TaskName + " is not true");
                        _isValid = false;
                    }
                }
                if (string.IsNullOrWhiteSpace(tasks[i].Period.ToString()))
                {
                    Log.WriteLog(DateTime.Now.ToString() + " ---> " + TaskSchedulingType + " task " + tasks[i].TaskName + " period is null or white space");
                    _isValid = false;
                }
                else
                {
                    // The period must be at least 1 because each due-time calculation divides by
                    // it or steps by it.
                    if (tasks[i].Period < 1)
                    {
                         Log.WriteLog(DateTime.Now.ToString() + " ---> " + TaskSchedulingType + " task " + tasks[i].TaskName + " period is zero or less than zero");
                        _isValid = false;
                    }
                }

                if(!_isValid)
                {
                     Log.WriteLog(DateTime.Now.ToString() + " ---> " + TaskSchedulingType + " task " + tasks[i].TaskName + " removed from task list because of some error(s) in the config file");

                    // After removal the next entry slides into index i, so i is decremented to
                    // check it on the next pass. For example, removing index 2 moves the old index
                    // 3 to 2.
                    tasks.RemoveAt(i);
                    i--;
                }
                else
                {
                  Log.WriteLog(DateTime.Now.ToString() + " ---> " + TaskSchedulingType + " task " + tasks[i].TaskName + " has valid config data");
                }
                // The flag is reset so that one entry's errors do not carry over to the next.
                _isValid = true;
            }
            // An empty list is still returned, and scheduling then sets no timers for this group.
            if(tasks.Count==0)
            {
                Log.WriteLog(DateTime.Now.ToString() + " ---> " + TaskSchedulingType + " task(s) not found");
            }
            return tasks;
        }

        public void TasksSchdulingCalculation(List<Tasks> tasks)
        {
           
            // The map is only created when tasks exist. It is keyed by name, which validation
            // keeps unique.
            if(tasks.Count!=0)
            {
                 // A new map is built on each call, so timers from an earlier call are no longer
                 // held in it.
                 _taskAndRelatedTimer = new Dictionary<string, Tuple<Tasks, Timer>>();
            }
           
            foreach (Tasks task in tasks)
            {
                // The clock is read again for each task, so every start is measured from a fresh
                // now.
                _currentDateTime = DateTime.Now;
                // The whole fraction of the second and the seconds are cleared so now lines up
                // with the minute-precision start time.
                _currentDateTime = _currentDateTime.AddTicks(-(_currentDateTime.Ticks % TimeSpan.TicksPerSecond));
                _currentDateTime = _currentDateTime.AddSeconds(-_currentDateTime.Second);
                // Validation checked these two strings with the same formats, so this parse
                // succeeds for every task that passed it.
                _taskDateTime = DateTime.ParseExact(task.TaskStartDate + " " + task.TaskStartTime, "yyyy/MM/dd HH:mm", System.Globalization.CultureInfo.InvariantCulture);

                TimeSpan _interval = TimeSpan.Zero;
                // There are three cases. A future start waits until that start. A past start lets
                // the subclass find the next due time. An equal start keeps a zero wait and runs
                // at once.
                if (_currentDateTime < _taskDateTime)
                {
                    _interval = _taskDateTime.Subtract(_currentDateTime);
                }
                else if (_currentDateTime > _taskDateTime)
                {
                    _interval = TaskDueTimeCalculator(task, _currentDateTime,_taskDateTime);
                }
                // This logs the planned first run in local time, which is now plus the wait.
                Log.WriteLog(DateTime.Now.ToString() + " ---> " + task.TaskName + " will run on " + (_currentDateTime.Add(_interval)).ToString());
                Log.WriteLog(DateTime.Now.ToString() + " ---> " + task.TaskName + " will be repeated each " + task.Period + " " + TaskPeriodType + "(s)");
                // The Timer is held in the map and by its own callback, so it is not
                // garbage-collected. It fires once at a time, first at once, and its callback sets
                // it again for the run time, which is kept in UTC so a clock change does not move
                // it.
                DateTime _runDateTime = _currentDateTime.Add(_interval).ToUniversalTime();
                // The variable exists before the Timer so the lambda can capture it and hand the
                // instance to the callback.
                Timer _timer = null;
                // The Timer is created disabled so the callback cannot run before _timer holds the
                // instance. Passing the captured _runDateTime by ref lets each callback store its
                // advanced run time for the next call. Each loop pass gets its own pair of these
                // variables.
                _timer = new Timer(state => TasksTimerCallBack(state, _timer, ref _runDateTime), task, Timeout.Infinite, Timeout.Infinite);
                _taskAndRelatedTimer.Add(task.TaskName, new Tuple<Tasks, Timer>(task, _timer));
                // The first firing comes at once. The callback then either runs the task, when it
                // is due, or only re-arms for the stored run time.
                _timer.Change(TimeSpan.Zero, Timeout.InfiniteTimeSpan);
            }
         }


        /// <summary>
        /// This runs on a thread-pool thread. Once the run time has come, it starts the program and
        /// does not wait for it, so End is logged as soon as the process has launched. Then it
        /// sets the timer for the next run time, in steps that a Timer takes.
        /// </summary>
        private void TasksTimerCallBack(object state, Timer timer, ref DateTime runDateTime)
        {

            // The state is the task that was given when the Timer was built.
            Tasks _task = (Tasks)state;
            // The check uses UtcNow to match the UTC run time.
            if (DateTime.UtcNow >= runDateTime)
            {
                Log.WriteLog(DateTime.Now.ToString() + ">>>" + _task.TaskName + " - " + _task.TaskFileAddress + " Run");
                ProcessStartInfo _processStartInfo = new ProcessStartInfo();
                _processStartInfo.FileName = _task.TaskFileAddress;
                _processStartInfo.CreateNoWindow = false;
                // With UseShellExecute off, the path is started as an executable directly and not
                // through file associations.
                _processStartInfo.UseShellExecute = false;
                Process processForTimer = new Process
                {
                    StartInfo = _processStartInfo
                };
                // An exception here is caught and logged, so it does not end the service.
                try
                {
                    processForTimer.Start();
                    // Dispose frees this Process object's handle, and the started program keeps
                    // running.
                    processForTimer.Dispose();
                    Log.WriteLog(DateTime.Now.ToString() + ">>>" + _task.TaskName + " - " + _task.TaskFileAddress + " End");
                }
                catch (Exception ex)
                {
                    Log.WriteLog(DateTime.Now.ToString() + ">>>" + _task.TaskName + " - " + _task.TaskFileAddress + " Error: " + ex.Message);
                }
                // Runs missed while the machine slept or its clock was set ahead are skipped, not
                // made up.
                for (; runDateTime <= DateTime.UtcNow; runDateTime = runDateTime.Add(PeriodCalculator(_task, runDateTime.ToLocalTime())))
                {

                }
            }
            // The wait is clamped to between zero and the Timer maximum. For example, a run 60
            // days away first arms for about 49.7 days; the callback then finds it not yet due and
            // arms again for the remaining 10.3 days. A run time that has just passed gives zero
            // and fires at once.
            timer.Change(TimeSpan.FromTicks(Math.Max(0, Math.Min(runDateTime.Subtract(DateTime.UtcNow).Ticks, _maxTimerInterval.Ticks))), Timeout.InfiniteTimeSpan);

        }

        /// <summary>
        /// This is called only when the configured start is before now. Both times are local with
        /// zero seconds. It returns the wait until the next due time, and zero means now.
        /// </summary>
        protected abstract TimeSpan TaskDueTimeCalculator(Tasks task, DateTime currentDateTime,DateTime taskDateTime);

        /// <summary>
        /// It receives a run time in local time and returns the span to the next run. The callback
        /// adds that span to the UTC run time and repeats until the result is in the future.
        /// </summary>
        protected abstract TimeSpan PeriodCalculator(Tasks task, DateTime runDateTime);

    }
}
