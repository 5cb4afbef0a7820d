/*
 * Keeps the in-memory list of watchable directories, each with its own monitoring on/off flag, and
 * caps how many can be active at once. The cap is 8 when the application features set LimitFolder
 * and 10 otherwise. Add, activate, deactivate and delete all find entries by comparing the
 * caller's string exactly with DirectoryInfo.FullName, so a path that differs only in letter case
 * counts as another directory. Unknown paths are silently ignored. Callers get projections of the
 * list (display folders, persisted records, active paths) and never the entries themselves.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace AntiRansomware.Model
{
    public class MonitoredDirectorys
    {
        List<MonitoredDirectory> _directories;
        /// <summary>
        /// This public field is read by both cap checks. Changing it affects only later activations
        /// and does not switch off entries that are already active.
        /// </summary>
        public int NumberOfActiveMonitoredDirectories;

        public MonitoredDirectorys()
        {
            _directories = new List<MonitoredDirectory>();
            // For example, with LimitFolder set, at most 8 entries can be active, and the
            // limited-directories check also counts inactive entries against that 8.
            NumberOfActiveMonitoredDirectories = ((ARFeatures)(object)AbDefault.AbstractApplication.AppInformation.Features).LimitFolder ? 8 : 10;
        }


        public List<DisplayFolder> GetDisplayFolders()
        {
            return _directories.Select(d => new DisplayFolder(d.Icon, d.UserFriendlyName, d.FullPath, d.MonitoringActive, d.CanBeDeleted, d.CanBeDeactivated)).ToList();
        }

        public bool AddDirectory(string fullPath)
        {
            return AddDirectory(fullPath, false, false, FolderIconsEnum.Default);
        }

        public bool AddDirectory(string fullPath, bool activateMonitoring, bool isSystemDirectory, FolderIconsEnum icon)
        {
            if (string.IsNullOrWhiteSpace(fullPath))
            {
                return false;
            }

            // A path that is already present counts as success and leaves its monitoring state and
            // icon unchanged.
            if (_directories.Any(d => d.FullPath == fullPath))
            {
                return true;
            }

            // This check runs before the entry is built, and it uses strictly-less-than. With 10
            // of 10 entries active, an active add returns false, while an inactive add still
            // succeeds.
            if (activateMonitoring && !CanActivateMonitoringOnDirectory())
            {
                return false;
            }

            try
            {
                // DirectoryInfo rejects malformed paths by throwing, which lands in the catch,
                // gets logged and returns false. The directory does not need to exist.
                var newDir = new MonitoredDirectory(fullPath, isSystemDirectory, icon);

                if (activateMonitoring)
                {
                    newDir.ActivateMonitoring();
                }
                else
                {
                    newDir.DeactivateMonitoring();
                }

                _directories.Add(newDir);
                return true;
            }
            catch (Exception e)
            {
                AbDefault.AbstractApplication.Log?.Error($"Error while creating MonitoredDirectory (FullPath: {fullPath}, SystemDir: {isSystemDirectory})", e);
                return false;
            }
        }

        public void DeactivatMonitoringOnDirectory(string fullPath)
        {
            var monitoredDirectory = _directories.FirstOrDefault(d => d.FullPath == fullPath);
            if (monitoredDirectory?.MonitoringActive == true)
            {
                monitoredDirectory.DeactivateMonitoring();
            }
        }

        public void ActivateMonitoringOnDirectory(string fullPath)
        {
            var monitoredDirectory = _directories.FirstOrDefault(d => d.FullPath == fullPath);
            // Nothing happens for unknown paths, for entries that are already active, or when the
            // cap is reached, and the caller is not told which of these cases applied.
            if (monitoredDirectory?.MonitoringActive == false && CanActivateMonitoringOnDirectory())
            {
                monitoredDirectory.ActivateMonitoring();
            }
        }

        public void DeleteDirectory(string directoryFullPath)
        {
            var monitoredDirectory = _directories.FirstOrDefault(d => d.FullPath == directoryFullPath);

            // Returns early for unknown paths, because null is not true, and for system
            // directories, which can never be deleted.
            if (monitoredDirectory?.CanBeDeleted != true)
            {
                return;
            }

            if (monitoredDirectory != null)
            {
                _directories.Remove(monitoredDirectory);
            }
        }

        public IEnumerable<string> GetMonitoredDirectoryNames()
        {
            // Returns a lazy query over the live list, so it reflects later changes. Adding or
            // removing entries while it is being enumerated throws.
            return _directories.Where(d => d.MonitoringActive).Select(d => d.FullPath);
        }

        private bool CanActivateMonitoringOnDirectory()
        {
            var activeDirectories = _directories.Count(d => d.MonitoringActive);
            return activeDirectories < NumberOfActiveMonitoredDirectories;
        }

        public bool MaximumNumberOfActiveMonitoredDirectoriesReached => _directories.Count(d => d.MonitoringActive) >= NumberOfActiveMonitoredDirectories;

        /// <summary>
        /// Counts every entry, active or not, and can be true only when LimitFolder is set. For
        /// example, 8 inactive entries under the limit already report true.
        /// </summary>
        public bool MaxmumNumberOfLimitedDirectoriesReached => ((ARFeatures)(object)AbDefault.AbstractApplication.AppInformation.Features).LimitFolder && _directories.Count >= NumberOfActiveMonitoredDirectories;

        public List<MonitoringDirectoryRecord> GetPersistingData()
        {
            return _directories.Select(d => new MonitoringDirectoryRecord() { FullPath = d.FullPath, Active = d.MonitoringActive, IsSystem = d.IsSystemDirectory, Icon = d.Icon }).ToList();
        }

        private class MonitoredDirectory
        {
            DirectoryInfo _directoryInfo;

            public MonitoredDirectory(string fullPath, bool isSystemDirectory, FolderIconsEnum icon)
            {
                _directoryInfo = new DirectoryInfo(fullPath);
                IsSystemDirectory = isSystemDirectory;
                Icon = icon;
            }

            /// <summary>
            /// A system directory counts as deactivatable only when LimitFolder is not set. A
            /// non-system directory is always deactivatable.
            /// </summary>
            public bool CanBeDeactivated => !IsSystemDirectory || !((ARFeatures)(object)AbDefault.AbstractApplication.AppInformation.Features).LimitFolder;

            public string FullPath => _directoryInfo.FullName;

            public bool IsSystemDirectory { get; }

            public bool CanBeDeleted => !IsSystemDirectory;

            public bool MonitoringActive { get; private set; }

            public FolderIconsEnum Icon { get; }

            public string UserFriendlyName => _directoryInfo.Name;

            public void ActivateMonitoring()
            {
                MonitoringActive = true;
            }

            public void DeactivateMonitoring()
            {
                MonitoringActive = false;
            }
        }
    }
}
