/*
 * Keeps a Task Scheduler autostart entry in step with the StartAlongsideWindows setting. The entry
 * is checked when Initialise runs and each time the setting-changed event arrives. The entry
 * starts the launcher with the minimized parameter, delayed by 30 seconds. Each method builds a
 * new entry object through GetAutostartTaskSchedulerEntry rather than keeping one.
 */
using AbAutostartManager;
using AbAutostartManager.Model;
using AbCommons.Helper;
using AntiRansomware.Events;
using Caliburn.Micro;
using System;

namespace AntiRansomware.Service
{
    public class StartWithWindowsService : IDisposable, IHandle<StartAlongsideWindowsSettingsChangedEvent>
    {
        /// <summary>
        /// The name under which the entry is stored in Task Scheduler.
        /// </summary>
        private const string TaskName = "Obrotia AntiRansomware";

        private readonly IEventAggregator _eventAggregator;
        
        public StartWithWindowsService(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        public void Initialise()
        {
            _eventAggregator.Subscribe(this);
            SynchroniseWithSettings();
        }

        private void SynchroniseWithSettings()
        {
            if (App.Settings.StartAlongsideWindows)
            {
                AddTask();
            }
            else
            {
                RemoveTask();
            }
        }

        public void Dispose()
        {
            _eventAggregator.Unsubscribe(this);
        }

        /// <summary>
        /// Adds the Running task with necessary rights  . 
        /// </summary>
        /// <returns>True if everything worked fine, false if not</returns>
        public bool AddTask()
        {
            try
            {
                var autostartTaskSchedulerEntry = GetAutostartTaskSchedulerEntry();

                // An enabled entry is deleted and then created again, so the new one carries the
                // current path and options.
                if (GetStatusOfAutostartEntry())
                {
                    RemoveTask();
                }

                // When the factory returns null, nothing is created but the method still returns
                // true. It returns false only when an exception is logged.
                autostartTaskSchedulerEntry?.CreateEntry();

                return true;
            }
            catch (Exception e)
            {
                AbDefault.AbstractApplication.Log?.Error(e.ToString());
            }

            return false;
        }

        /// <summary>
        /// Removes the autostart entry from the TaskScheduler
        /// </summary>
        public bool RemoveTask()
        {
            try
            {
                var autostartEntry = GetAutostartTaskSchedulerEntry();
                // Returns true only when an enabled entry was found and deleted. It returns false
                // when there was none to delete or when deleting threw.
                if (GetStatusOfAutostartEntry())
                {
                    autostartEntry?.DeleteEntry();

                    return true;
                }
            }
            catch (Exception e)
            {
                AbDefault.AbstractApplication.Log?.Error(e.ToString());
            }

            return false;
        }

        public bool GetStatusOfAutostartEntry()
        {
            var taskEntry = GetAutostartTaskSchedulerEntry();
            // A null entry counts as not enabled.
            return taskEntry?.IsAutostartEnabled ?? false;
        }

        public AutostartTaskSchedulerEntry GetAutostartTaskSchedulerEntry()
        {
            var path = ApplicationPathHelper.GetAbLauncherPath(AbDefault.AbstractApplication.AppInformation, true);

            // The fixed task name, the launcher path, the minimized parameter and the 30-second
            // delay are passed on every call, so every entry made here looks the same.
            return AutostartEntryFactory.GetAutostartTaskSchedulerEntry(
                   AbDefault.AbstractApplication.AppInformation,
                   TaskName,
                   path, AbDefault.AbstractApplication.MinimizedParameter,
                   delayStartTimespan: TimeSpan.FromSeconds(30));
        }

        public void Handle(StartAlongsideWindowsSettingsChangedEvent message)
        {
            SynchroniseWithSettings();
        }
    }
}
