/*
 * Keeps the list of monitored directories and the file system watchers on their honey folders in
 * step, reacting to UI events from the aggregator. It holds an editable working copy of the list,
 * which is loaded lazily from MonitoringDirectorysProvider and dropped by setting it to null.
 * StartWatch and PauseIntern, by contrast, always read the saved list from the provider. Adding or
 * activating a directory places honey through HoneyProvider, then registers a watcher on its two
 * honey folders. If the honey cannot be placed, the directory is deactivated and a warning naming
 * it is shown. Pausing removes the watchers; continuing restocks every saved directory and adds
 * its watchers again.
 */
using Caliburn.Micro;
using Microsoft.WindowsAPICodePack.Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using AntiRansomware.Events;
using AntiRansomware.Model;
using AntiRansomware.Provider;

namespace AntiRansomware.Service
{
    public class MonitoredDirectoryService : 
        IHandle<AddDirectoryToMonitoringEvent>,
        IHandle<DeleteDirectoryFromMonitoringEvent>,
        IHandle<ActivateMonitoringOnDirectoryEvent>,
        IHandle<DeactivateMonitoringOnDirectoryEvent>,
        IHandle<ContinueWatchEvent>,
        IHandle<PauseWatchEvent>,
        IHandle<PauseUntilRestartEvent>,
        IHandle<LeaveDeleteModeEvent>,
        IHandle<ResetToFactorySettingsEvent>,
        IHandle<AppLanguageChangedEvent>,
        IDisposable
    {
        private readonly IEventAggregator _eventAggregator;

        private readonly FileSystemWatcherProxy _fileSystemWatcherProxy;

        /// <summary>
        /// Working copy edited by the handlers; it differs from the saved list until
        /// SetMonitoredDirectorys is called with it.
        /// </summary>
        private MonitoredDirectorys _monitoredDirectorys;
        public MonitoredDirectorys MonitoredDirectorys
        {
            get
            {
                // Assigning null forces a reload from the provider on the next access, which
                // discards unsaved edits such as deletions.
                if (_monitoredDirectorys == null)
                {
                    _monitoredDirectorys = MonitoringDirectorysProvider.GetMonitoredDirectorys();
                }
                return _monitoredDirectorys;
            }
            set
            {
                _monitoredDirectorys = value;
            }
        }

        public List<DisplayFolder> DisplayFolders => MonitoredDirectorys.GetDisplayFolders();

        public bool MaxNumberOfMonitoredDirectorysReached => MonitoredDirectorys.MaximumNumberOfActiveMonitoredDirectoriesReached;

        public MonitoredDirectoryService(IEventAggregator eventAggregator, FileSystemWatcherProxy fileSystemWatcherProxy)
        {
            _eventAggregator = eventAggregator;
            _fileSystemWatcherProxy = fileSystemWatcherProxy;
        }

        /// <summary>
        /// Static, so it works without an instance; it removes the honey folders of every saved
        /// record and does not change the saved list.
        /// </summary>
        public static void Uninstall()
        {
            var records = MonitoringDirectorysProvider
                .GetMonitoredDirectorys()
                .GetPersistingData();

            foreach (var persistenceFolderObject in records)
            {
                HoneyProvider.RemoveHoneyFromDirectory(persistenceFolderObject.FullPath);
            }
        }

        public void Initialise(bool isInSafeMode)
        {
            _eventAggregator.Subscribe(this);
            // Published before watching starts, so listeners refresh their view of the list first.
            _eventAggregator.PublishOnUIThread(new MonitoredDirectorysChangedEvent());

            AbDefault.AbstractApplication.Log.Debug("MonitoredDirectoryService.Initialise start");

            if (!isInSafeMode)
            {
                // Outside safe mode, the last changed file and suspicious process values are
                // cleared and saved before watching starts; in safe mode no watcher is added.
                App.Settings.LastChangedFile = string.Empty;
                App.Settings.SuspiciousProcess = string.Empty;
                App.Settings.Save();

                StartWatch();
            }

            AbDefault.AbstractApplication.Log.Debug("MonitoredDirectoryService.Initialise stop");
        }

        public void Dispose()
        {
            _eventAggregator.Unsubscribe(this);
        }

        public void Handle(AddDirectoryToMonitoringEvent message)
        {
            // The limit is checked before the folder picker opens, so no dialog appears once it is
            // reached.
            if (MonitoredDirectorys.MaxmumNumberOfLimitedDirectoriesReached)
            {
                _eventAggregator.PublishOnUIThread(new ShowTrailFunctionLimitationDialogEvent());
                return;
            }

            var dialog = new CommonOpenFileDialog
            {
                IsFolderPicker = true,
                EnsurePathExists = true,
                DefaultDirectory = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile)
            };

            // Cancelling the dialog gives null, which the next check turns into an early return.
            var folderPath = dialog.ShowDialog() == CommonFileDialogResult.Ok ? dialog.FileName : null;

            if (string.IsNullOrWhiteSpace(folderPath))
            {
                return;
            }

            // The folder is added to the working list before the decoys exist; on failure it stays
            // listed but is deactivated and saved that way, and the other folders are watched again.
            MonitoredDirectorys.AddDirectory(folderPath);
            // Watchers of all saved directories are removed before the new honey is written, and
            // StartWatch adds them again in both branches.
            PauseIntern();
            if (HoneyProvider.AddHoneyToDirectory(folderPath))
            {
                MonitoringDirectorysProvider.SetMonitoredDirectorys(MonitoredDirectorys);
                StartWatch();
                _eventAggregator.PublishOnUIThread(new MonitoredDirectorysChangedEvent());
            }
            else
            {
                // The resource string is formatted with the folder path, framed by new lines, as
                // argument {0}.
                _eventAggregator.BeginPublishOnUIThread(new ShowWarningDialogEvent(
                    string.Format(Application.Current.Resources["AntiRansomware.MonitoredDirectoryService.Defender"].ToString(), Environment.NewLine + folderPath + Environment.NewLine)));
                // Deactivation saves the working copy, which now includes the new folder marked as
                // inactive.
                DeactivateMonitoring(folderPath);
                StartWatch();
            }
        }

        public void Handle(DeleteDirectoryFromMonitoringEvent message)
        {
            // Only the working copy changes; the honey and the saved list are updated when delete
            // mode is left with SaveChanges.
            MonitoredDirectorys.DeleteDirectory(message.FullPath);
            _eventAggregator.PublishOnUIThread(new MonitoredDirectorysChangedEvent());
        }

        public void Handle(LeaveDeleteModeEvent message)
        {
            if (message.SaveChanges)
            {
                // Deleted names are those in the saved list that are missing from the working
                // copy, compared with case-sensitive string equality: saved {A, B, C} and current
                // {A, C} give B.
                var currentMonitoredDirectoryNames = MonitoredDirectorys.GetMonitoredDirectoryNames();

                var deletedMonitoredDirectoryNames = MonitoringDirectorysProvider.GetMonitoredDirectorys()
                    .GetMonitoredDirectoryNames()
                    .Where(savedName => currentMonitoredDirectoryNames.All(currentName => currentName != savedName));

                // Watchers are removed before the honey folders are deleted, and StartWatch then
                // adds back only the directories that are still saved.
                PauseIntern();
                foreach (var name in deletedMonitoredDirectoryNames)
                {
                    HoneyProvider.RemoveHoneyFromDirectory(name);
                }

                MonitoringDirectorysProvider.SetMonitoredDirectorys(MonitoredDirectorys);
                StartWatch();
            }

            // Runs whether or not changes were saved; without SaveChanges, this discards the
            // deletions by reloading the saved list.
            MonitoredDirectorys = null;
            _eventAggregator.PublishOnUIThread(new MonitoredDirectorysChangedEvent());
        }

        public void Handle(ActivateMonitoringOnDirectoryEvent message)
        {
            // Honey is restocked before the directory is marked active; on failure the directory
            // is deactivated instead.
            if (!HoneyProvider.RestockDirectory(message.FullPath))
            {
                _eventAggregator.BeginPublishOnUIThread(new ShowWarningDialogEvent(
                    string.Format(Application.Current.Resources["AntiRansomware.MonitoredDirectoryService.Defender"].ToString(), Environment.NewLine + message.FullPath + Environment.NewLine)));
                DeactivateMonitoring(message.FullPath);
                return;
            }
            MonitoredDirectorys.ActivateMonitoringOnDirectory(message.FullPath);
            MonitoringDirectorysProvider.SetMonitoredDirectorys(MonitoredDirectorys);

            // Only this directory's watcher is added; the other watchers are not touched.
            _fileSystemWatcherProxy.AddWatcher(HoneyProvider.GetHoneypodFirstPath(message.FullPath), HoneyProvider.GetHoneypodLastPath(message.FullPath));

            // Tells listeners whether the limit on active directories is now reached.
            _eventAggregator.PublishOnUIThread(new MaxNumberOfMonitoredDirectorysEvent(MonitoredDirectorys.MaximumNumberOfActiveMonitoredDirectoriesReached));
            _eventAggregator.PublishOnUIThread(new MonitoredDirectorysChangedEvent());
        }

        public void Handle(DeactivateMonitoringOnDirectoryEvent message)
        {
            DeactivateMonitoring(message.FullPath);
        }


        private void DeactivateMonitoring(string fullPath)
        {
            // Saves the whole working copy, so any other unsaved edits in it are saved as well.
            MonitoredDirectorys.DeactivatMonitoringOnDirectory(fullPath);
            MonitoringDirectorysProvider.SetMonitoredDirectorys(MonitoredDirectorys);

            // Removes the watcher on both honey folders; the honey files themselves stay on disk.
            _fileSystemWatcherProxy.RemoveWatcher(HoneyProvider.GetHoneypodFirstPath(fullPath), HoneyProvider.GetHoneypodLastPath(fullPath));

            _eventAggregator.PublishOnUIThread(new MaxNumberOfMonitoredDirectorysEvent(MonitoredDirectorys.MaximumNumberOfActiveMonitoredDirectoriesReached));
            _eventAggregator.PublishOnUIThread(new MonitoredDirectorysChangedEvent());
        }

        public void Handle(ContinueWatchEvent message)
        {
            StartWatch();
        }

        private void StartWatch()
        {
            // Collects the failed directories so that a single warning lists them all.
            var directoryNamesToDeactivate = new List<string>();

            // Reads the saved list, not the working copy, so unsaved additions or deletions are
            // not watched.
            var monitoredDirectories = MonitoringDirectorysProvider.GetMonitoredDirectorys();
            foreach (string monitoredDirectoryName in monitoredDirectories.GetMonitoredDirectoryNames())
            {
                // RestockDirectory writes only missing honey files, so existing decoys are left as
                // they are.
                if (!HoneyProvider.RestockDirectory(monitoredDirectoryName))
                {
                    // Deactivation saves the working copy and publishes events, while the loop
                    // keeps enumerating the separately loaded saved list.
                    DeactivateMonitoring(monitoredDirectoryName);
                    directoryNamesToDeactivate.Add(monitoredDirectoryName);
                }
                else
                {
                    _fileSystemWatcherProxy.AddWatcher(HoneyProvider.GetHoneypodFirstPath(monitoredDirectoryName), HoneyProvider.GetHoneypodLastPath(monitoredDirectoryName));
                }
            }

            if (directoryNamesToDeactivate.Any())
            {
                // Queued to the UI thread without waiting, after every directory has been
                // processed.
                _eventAggregator.BeginPublishOnUIThread(new ShowWarningDialogEvent(string.Format(
                    Application.Current.Resources["AntiRansomware.MonitoredDirectoryService.Defender"].ToString(), Environment.NewLine + string.Join(Environment.NewLine, directoryNamesToDeactivate) + Environment.NewLine)));
            }
        }

        public void Handle(PauseWatchEvent message)
        {
            // Runs on a worker thread and is waited for, so a resume right after cannot have its
            // fresh watchers removed by a pause still under way.
            Task.Run(PauseIntern).Wait();
        }

        public void Handle(PauseUntilRestartEvent message)
        {
            // Same removal as for PauseWatchEvent; nothing here records how long the pause lasts,
            // so the watchers return on ContinueWatchEvent or on the next Initialise.
            Task.Run(PauseIntern).Wait();
        }

        private void PauseIntern()
        {
            var monitoredDirectories = MonitoringDirectorysProvider.GetMonitoredDirectorys();
            foreach (string monitoredDirectoryName in monitoredDirectories.GetMonitoredDirectoryNames())
            {
                try
                {
                    // Each directory has its own try, so one failing removal does not stop the
                    // others.
                    _fileSystemWatcherProxy.RemoveWatcher(HoneyProvider.GetHoneypodFirstPath(monitoredDirectoryName), HoneyProvider.GetHoneypodLastPath(monitoredDirectoryName));
                }
                catch (Exception ex)
                {
                    AbDefault.AbstractApplication.Log?.Error(ex.ToString());
                }
            }
        }

        public void Handle(ResetToFactorySettingsEvent message)
        {
            // Only a complete reset clears the monitored list; otherwise this handler does
            // nothing.
            if (message.ResetComplete)
            {
                PauseIntern();
                // An empty list is saved, and the working copy is dropped so it reloads as empty;
                // StartWatch then finds no directories and adds no watchers.
                MonitoringDirectorysProvider.SetMonitoredDirectorys(new MonitoredDirectorys());
                MonitoredDirectorys = null;
                StartWatch();
                _eventAggregator.PublishOnUIThread(new MonitoredDirectorysChangedEvent());
            }
        }

        public void Handle(AppLanguageChangedEvent message)
        {
            // No data changes here; the event only makes listeners read DisplayFolders again.
            _eventAggregator.PublishOnUIThread(new MonitoredDirectorysChangedEvent());
        }
    }
}
