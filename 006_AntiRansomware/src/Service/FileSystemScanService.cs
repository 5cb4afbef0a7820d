/*
 * Answers a GetLastChangedFilesListEvent with the full paths of files modified after a reference
 * time. It runs a DriveScanner ScanAll, filters the resulting FileEntry items and publishes the
 * paths back as a LastChangedFilesListChangeEvent on the UI thread. Entries under C:\Windows, and
 * entries whose path contains AppData, Ransomware or Ransomeware in any letter case, are dropped.
 * Initialise must run before such events arrive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AntiRansomware.Events;
using AntiRansomware.Service.FileSystemScanHelper;
using Caliburn.Micro;

namespace AntiRansomware.Service
{
    public class FileSystemScanService : IHandle<GetLastChangedFilesListEvent>, IDisposable
    {
        private readonly IEventAggregator _eventAggregator;

        private const string WINFOLDER = "C:\\Windows";
        private const string ARWFOLDER = "Ransomware";
        private const string ARW2FOLDER = "Ransomeware";
        private const string APPDATAFOLDER = "AppData";

        public FileSystemScanService(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        public List<string> GetLastChangedFiles(DateTime eventTime)
        {
            return FillMFTList(eventTime).Select(f => f.FullPath).ToList();
        }

        private List<FileEntry> FillMFTList(DateTime eventTime)
        {
            var resultlist = new List<FileEntry>();

            using (var scanner = new DriveScanner())
            {
                var result = scanner.ScanAll(false);

                // A default DateTime means no reference time was given; by then the scan has
                // already run, but an empty list is returned.
                if (eventTime == new DateTime())
                {
                    AbDefault.AbstractApplication.Log.Error("Datetime null");
                    return resultlist;
                }
                else
                {
                    // Example: a reference of 12:00:10 gives a cutoff of 12:00:00, so a file
                    // modified at 12:00:05 is kept; the cutoff is compared in UTC below.
                    eventTime = eventTime.AddSeconds(-10);
                }

                foreach (var fileEntry in result)
                {
                    // StartsWith here is case-sensitive, unlike the three folder-name checks. A
                    // file survives only when its ModificationTime is strictly later than the UTC
                    // cutoff, because Compare >= 0 also skips equal times.
                    if (fileEntry.FullPath.StartsWith(WINFOLDER) || fileEntry.FullPath.IndexOf(ARWFOLDER, StringComparison.InvariantCultureIgnoreCase) > -1 ||
                        fileEntry.FullPath.IndexOf(APPDATAFOLDER, StringComparison.InvariantCultureIgnoreCase) > -1 || fileEntry.FullPath.IndexOf(ARW2FOLDER, StringComparison.InvariantCultureIgnoreCase) > -1 ||
                        DateTime.Compare(eventTime.ToUniversalTime(), fileEntry.ModificationTime) >= 0)
                        continue;


                    resultlist.Add(fileEntry);
                    // Every kept path is also written to the log at info level.
                    AbDefault.AbstractApplication.Log.Info(fileEntry.FullPath);
                }

                return resultlist;
            }
        }

        internal void Initialise()
        {
            _eventAggregator.Subscribe(this);
        }

        public void Handle(GetLastChangedFilesListEvent message)
        {
            var result = this.GetLastChangedFiles(message.ReferenzDateTime);
            _eventAggregator.PublishOnUIThread(new LastChangedFilesListChangeEvent(result));
        }

        public void Dispose()
        {
            _eventAggregator.Unsubscribe(this);
        }
    }
}
