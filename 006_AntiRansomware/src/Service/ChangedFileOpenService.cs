/*
 * Opens the path from an OpenChangedFileEvent through Process.Start, first as a file and then as a
 * directory. If neither exists, or starting the process fails, it publishes a warning dialog event
 * whose text is a localized format string filled with the path. Initialise subscribes to the
 * aggregator and Dispose unsubscribes.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using AntiRansomware.Events;
using Caliburn.Micro;

namespace AntiRansomware.Service
{
    public class ChangedFileOpenService : IDisposable, IHandle<OpenChangedFileEvent>
    {
        private readonly IEventAggregator _eventAggregator;

        public ChangedFileOpenService(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        public void Initialise()
        {
            _eventAggregator.Subscribe(this);
        }

        public void Dispose()
        {
            _eventAggregator.Unsubscribe(this);
        }

        public void Handle(OpenChangedFileEvent message)
        {
            // The && short-circuits, so the directory attempt runs only when the file attempt
            // returned false, either because no file exists or because the launch threw.
            if (!TryToOpenFile(message.FullPath) && !TryToOpenDirectory(message.FullPath))
            {
                _eventAggregator.PublishOnUIThread(new ShowWarningDialogEvent(string.Format(Application.Current.Resources["AntiRansomware.ChangedFileOpenService.CouldNotBeOpened"].ToString(), message.FullPath)));
            }
        }

        /// <summary>
        /// Returns false without launching anything when no file exists at the path. A launch
        /// exception is logged by its message and also yields false, so the caller goes on to try
        /// the path as a directory.
        /// </summary>
        private bool TryToOpenFile(string fullpath)
        {
            var fileinfo = new FileInfo(fullpath);
            if (fileinfo.Exists)
            {
                try
                {
                    Process.Start(fileinfo.FullName);
                    return true;
                }
                catch (Exception e)
                {
                    AbDefault.AbstractApplication.Log.Info(e.Message);
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Works the same way as TryToOpenFile, but checks for a directory at the path.
        /// </summary>
        private bool TryToOpenDirectory(string fullpath)
        {
            var directoryInfo = new DirectoryInfo(fullpath);
            if (directoryInfo.Exists)
            {
                try
                {
                    Process.Start(directoryInfo.FullName);
                    return true;
                }
                catch (Exception e)
                {
                    AbDefault.AbstractApplication.Log.Info(e.Message);
                    return false;
                }
            }
            return false;
        }
    }
}
