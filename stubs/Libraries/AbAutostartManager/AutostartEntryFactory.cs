// Stand-in for the maker's AbAutostartManager library (no registry serves it): the autostart task in
// the Windows Task Scheduler, through Windows' schtasks.exe.
using System;
using System.Diagnostics;
using AbAutostartManager.Model;
using AbCommons.Models;

namespace AbAutostartManager
{
    public static class AutostartEntryFactory
    {
        public static AutostartTaskSchedulerEntry GetAutostartTaskSchedulerEntry(AppInformation appInformation, string taskName, string path, string minimizedParameter, TimeSpan delayStartTimespan)
        {
            return new AutostartTaskSchedulerEntry(taskName, path, minimizedParameter, delayStartTimespan);
        }
    }
}

namespace AbAutostartManager.Model
{
    public class AutostartTaskSchedulerEntry
    {
        private readonly string _taskName;
        private readonly string _path;
        private readonly string _parameter;
        private readonly TimeSpan _delay;

        public AutostartTaskSchedulerEntry(string taskName, string path, string parameter, TimeSpan delay)
        {
            _taskName = taskName;
            _path = path;
            _parameter = parameter;
            _delay = delay;
        }

        /// <summary>
        /// Whether the task exists in the Task Scheduler.
        /// </summary>
        public bool IsAutostartEnabled => SchTasks($"/Query /TN \"{_taskName}\"");

        /// <summary>
        /// Starts the program at each logon, delayed, with the highest rights.
        /// </summary>
        public void CreateEntry()
        {
            SchTasks($"/Create /F /SC ONLOGON /RL HIGHEST /DELAY {(int)_delay.TotalMinutes:D4}:{_delay.Seconds:D2} /TN \"{_taskName}\" /TR \"\\\"{_path}\\\" {_parameter}\"");
        }

        public void DeleteEntry()
        {
            SchTasks($"/Delete /F /TN \"{_taskName}\"");
        }

        private static bool SchTasks(string arguments)
        {
            using (var process = Process.Start(new ProcessStartInfo("schtasks.exe", arguments) { UseShellExecute = false, CreateNoWindow = true }))
            {
                process.WaitForExit();
                return process.ExitCode == 0;
            }
        }
    }
}
