/*
 * Keeps one FileSystemWatcher per folder path, keyed by that path, and turns their Changed and
 * Renamed notifications into FileChangedEvent messages published on the UI thread. AddWatcher and
 * RemoveWatcher each take two paths and handle them independently. A path that is already watched
 * is skipped on add, and an unknown path is ignored on remove. Dispose releases every watcher
 * still in the dictionary.
 */
using System;
using System.Collections.Generic;
using System.IO;
using AntiRansomware.Events;
using Caliburn.Micro;

namespace AntiRansomware.Service
{
    public class FileSystemWatcherProxy : IDisposable
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly Dictionary<string, FileSystemWatcher> _fileSystemWatchers;

        public FileSystemWatcherProxy(IEventAggregator eventAggregator)
        {
            _fileSystemWatchers = new Dictionary<string, FileSystemWatcher>();

            _eventAggregator = eventAggregator;
        }

        public void Dispose()
        {
            foreach (var fileSystemWatcher in _fileSystemWatchers)
            {
                fileSystemWatcher.Value.Dispose();
            }
        }

        /// <summary>
        /// If both arguments name the same path, only one watcher is created, because the second
        /// check finds the entry the first one added.
        /// </summary>
        public void AddWatcher(string honeypodFirstPath, string honeypodLastPath)
        {
            if (!_fileSystemWatchers.ContainsKey(honeypodFirstPath))
            {
                _fileSystemWatchers.Add(honeypodFirstPath, StartWatcher(honeypodFirstPath));
            }
            if (!_fileSystemWatchers.ContainsKey(honeypodLastPath))
            {
                _fileSystemWatchers.Add(honeypodLastPath, StartWatcher(honeypodLastPath));
            }
        }

        private FileSystemWatcher StartWatcher(string fullPath)
        {
            // Watches the whole subtree for file-name, size and last-write changes on every file;
            // only Changed and Renamed are subscribed, so created and deleted notifications never
            // reach the aggregator.
            var fileSystemWatcher = new FileSystemWatcher
            {
                NotifyFilter = NotifyFilters.FileName | NotifyFilters.Size | NotifyFilters.LastWrite,
                IncludeSubdirectories = true,
                Path = fullPath,
                Filter = "*"
            };

            fileSystemWatcher.Changed += OnChanged;
            fileSystemWatcher.Renamed += OnRenamed;
            fileSystemWatcher.EnableRaisingEvents = true;
            return fileSystemWatcher;
        }

        public void RemoveWatcher(string honeypodFirstPath, string honeypodLastPath)
        {
            if (_fileSystemWatchers.ContainsKey(honeypodFirstPath))
            {
                // The watcher is disposed before its key is removed, so it stops raising events
                // and is no longer released again by Dispose.
                _fileSystemWatchers[honeypodFirstPath].Dispose();
                _fileSystemWatchers.Remove(honeypodFirstPath);
            }
            if (_fileSystemWatchers.ContainsKey(honeypodLastPath))
            {
                _fileSystemWatchers[honeypodLastPath].Dispose();
                _fileSystemWatchers.Remove(honeypodLastPath);
            }
        }

        private void OnChanged(object sender, FileSystemEventArgs e)
        {
            _eventAggregator.PublishOnUIThread(new FileChangedEvent(e.FullPath));
        }

        private void OnRenamed(object sender, RenamedEventArgs e)
        {
            // The old path is reported, so a file renamed to a new name still shows up under the
            // name it had inside the watched folder.
            _eventAggregator.PublishOnUIThread(new FileChangedEvent(e.OldFullPath));
        }
    }
}
