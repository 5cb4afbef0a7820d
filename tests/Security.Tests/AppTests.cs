using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading;
using AbDefault;
using AbLanguage.Interface;
using AntiRansomware.Events;
using AntiRansomware.Helper;
using AntiRansomware.Model;
using AntiRansomware.Provider;
using AntiRansomware.Repository;
using AntiRansomware.Service;
using AntiRansomware.Service.FileSystemScanHelper;
using Caliburn.Micro;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// Implements IHandle so the watcher test can subscribe itself and collect the reported paths.
    /// </summary>
    public class AppTests : IHandle<FileChangedEvent>
    {
        private readonly EventAggregator _eventAggregator = new EventAggregator();
        private readonly List<string> _changedFiles = new List<string>();

        public AppTests()
        {
            // xUnit builds a new instance for every test, so the app is started before each one.
            TestHost.StartApp();
        }

        void IHandle<FileChangedEvent>.Handle(FileChangedEvent message)
        {
            // Handle may run on a thread other than the test's, so every read of the list takes
            // this same lock.
            lock (_changedFiles)
            {
                _changedFiles.Add(message.FullPath);
            }
        }

        [Fact]
        public void WhitelistMergesUserAndVendorListsThroughItsEvents()
        {
            var vendor = new ProcessData { ProcessName = "vendor", ExecutableFullPath = @"C:\Vendor\vendor.exe" };
            // Seeds a vendor list of one entry, plus empty user and deleted-vendor lists, before
            // the service loads them.
            new WhiteListRepository().SaveObbebexWhitelist(new WhiteList { Version = new Version(1, 0, 0, 0), ProcessData = { vendor } });
            new WhiteListRepository().SaveUserWhitelist(new WhiteList());
            new WhiteListRepository().SaveDeletedObbebexWhitelist(new WhiteList());
            var service = new WhiteListService(_eventAggregator, new WhiteListProvider(new WhiteListRepository()));
            service.Initialise();
            string[] Paths() => service.GetAllWhitelistProcesses().Select(p => p.ExecutableFullPath).OrderBy(p => p).ToArray();

            _eventAggregator.PublishOnUIThread(new AddToWhitelistEvent(@"C:\Tools\tool.exe"));
            // The empty path and the ProcessData without a path must add nothing; only three
            // entries are expected.
            _eventAggregator.PublishOnUIThread(new AddToWhitelistEvent(""));
            _eventAggregator.PublishOnUIThread(new AbortAlarmEvent(new ProcessData { ProcessName = "alarm", ExecutableFullPath = @"C:\Alarm\alarm.exe" }));
            _eventAggregator.PublishOnUIThread(new AbortAlarmEvent(new ProcessData()));
            Assert.Equal(new[] { @"C:\Alarm\alarm.exe", @"C:\Tools\tool.exe", @"C:\Vendor\vendor.exe" }, Paths());

            // Deleting hides a vendor entry and removes a user entry, so only the tool remains.
            _eventAggregator.PublishOnUIThread(new DeleteWhitelistEntryEvent(vendor));
            _eventAggregator.PublishOnUIThread(new DeleteWhitelistEntryEvent(new ProcessData { ExecutableFullPath = @"C:\Alarm\alarm.exe" }));
            Assert.Equal(new[] { @"C:\Tools\tool.exe" }, Paths());

            // Re-adding a hidden vendor path shows it again without adding a second user entry.
            _eventAggregator.PublishOnUIThread(new AddToWhitelistEvent(vendor.ExecutableFullPath));
            Assert.Equal(new[] { @"C:\Tools\tool.exe", @"C:\Vendor\vendor.exe" }, Paths());
            Assert.Single(new WhiteListRepository().GetUserWhitelist().ProcessData);

            _eventAggregator.PublishOnUIThread(new DeleteWhitelistEntryEvent(vendor));
            // Reset with false keeps user entries and restores deleted vendor ones; true also
            // drops the user entries.
            _eventAggregator.PublishOnUIThread(new ResetToFactorySettingsEvent(false));
            Assert.Equal(new[] { @"C:\Tools\tool.exe", @"C:\Vendor\vendor.exe" }, Paths());

            _eventAggregator.PublishOnUIThread(new ResetToFactorySettingsEvent(true));
            Assert.Equal(new[] { @"C:\Vendor\vendor.exe" }, Paths());
        }

        [Fact]
        public void ProtectedFoldersKeepTheActiveCapAndTheSystemFolders()
        {
            var folders = new MonitoredDirectorys();
            // Blank paths are refused. With the limit on, eight folders are accepted (the system
            // one plus seven), and the ninth is refused.
            Assert.False(folders.AddDirectory("  "));
            Assert.True(folders.AddDirectory("/data/system", true, true, FolderIconsEnum.Default));
            for (var i = 1; i < 8; i++)
            {
                Assert.True(folders.AddDirectory("/data/" + i, true, false, FolderIconsEnum.Default));
            }

            Assert.False(folders.AddDirectory("/data/9", true, false, FolderIconsEnum.Default));
            Assert.True(folders.MaxmumNumberOfLimitedDirectoriesReached);
            // A system folder stays listed after deletion and cannot be deactivated while the
            // limit is on.
            folders.DeleteDirectory("/data/system");
            Assert.False(folders.GetDisplayFolders().Single(f => f.FullName == "/data/system").CanBeDeactivated);

            ((ARFeatures)AbstractApplication.AppInformation.Features).LimitFolder = false;
            // Built after the limit is switched off, so all ten folders are kept and the system
            // folder can be deactivated.
            var unlimited = new MonitoredDirectorys();
            unlimited.AddDirectory("/data/system", true, true, FolderIconsEnum.Default);
            for (var i = 1; i < 10; i++)
            {
                unlimited.AddDirectory("/data/" + i, true, false, FolderIconsEnum.Default);
            }

            Assert.Equal(10, unlimited.GetMonitoredDirectoryNames().Count());
            Assert.False(unlimited.MaxmumNumberOfLimitedDirectoriesReached);
            Assert.True(unlimited.GetDisplayFolders().Single(f => f.FullName == "/data/system").CanBeDeactivated);
        }

        [Fact]
        public void DecoysAreStockedRestockedAndRemoved()
        {
            var folder = Directory.CreateDirectory(Path.Combine(TestHost.State, "protected")).FullName;
            var first = HoneyProvider.GetHoneypodFirstPath(folder);
            var last = HoneyProvider.GetHoneypodLastPath(folder);
            // Mono cannot set attributes on a folder its DirectoryInfo has just created, so the
            // folders exist beforehand here; on Windows HoneyProvider makes them.
            Directory.CreateDirectory(first);
            Directory.CreateDirectory(last);

            HoneyProvider.AddHoneyToDirectory(folder);
            // Both decoy folders get the same 62 files.
            Assert.Equal(60 + 2, Directory.GetFiles(first).Length);
            Assert.Equal(60 + 2, Directory.GetFiles(last).Length);
            Assert.Equal(5120, new FileInfo(Path.Combine(last, "honey.tar.gz")).Length);

            // Restocking replaces a deleted decoy but leaves a changed one as it is.
            File.Delete(Path.Combine(first, "honey.pdf"));
            var kept = Path.Combine(last, "honey.pdf");
            File.WriteAllText(kept, "changed");
            HoneyProvider.RestockDirectory(folder);
            Assert.True(File.Exists(Path.Combine(first, "honey.pdf")));
            Assert.Equal("changed", File.ReadAllText(kept));

            // Removal deletes the decoy folders themselves, not just their files.
            HoneyProvider.RemoveHoneyFromDirectory(folder);
            Assert.False(Directory.Exists(first));
            Assert.False(Directory.Exists(last));
        }

        [Fact]
        public void WatcherReportsChangesInTheDecoysUntilRemoved()
        {
            var first = Directory.CreateDirectory(Path.Combine(TestHost.State, "watched", "first")).FullName;
            var last = Directory.CreateDirectory(Path.Combine(TestHost.State, "watched", "last")).FullName;
            // Subscribing before the watcher starts means no change event can be missed.
            _eventAggregator.Subscribe(this);
            var watcher = new FileSystemWatcherProxy(_eventAggregator);
            watcher.AddWatcher(first, last);
            var bait = Path.Combine(last, "honey.docx");
            File.WriteAllText(bait, "encrypted");
            // Watcher events arrive asynchronously, so the test waits up to 10 seconds for the
            // path.
            Assert.True(SpinWait.SpinUntil(() => { lock (_changedFiles) return _changedFiles.Contains(bait); }, 10000));

            watcher.RemoveWatcher(first, last);
            // Lets events queued before removal arrive, then discards them, so only later writes
            // count.
            Thread.Sleep(500);
            lock (_changedFiles) _changedFiles.Clear();
            File.WriteAllText(Path.Combine(first, "honey.pdf"), "encrypted");
            // Two seconds without an event is taken to mean the watcher is gone.
            Thread.Sleep(2000);
            Assert.Empty(_changedFiles);
        }

        [Fact]
        public void AlarmLookupTakesTheProcessOutOfTheAuditMessage()
        {
            // The parser must return the path after Process Name, not the Object Name path or the
            // hex Process ID.
            const string message = "A handle to an object was requested.\r\n\r\nObject:\r\n\tObject Server:\t\tSecurity\r\n\tObject Type:\t\tFile\r\n" +
                                   "\tObject Name:\t\tC:\\Users\\me\\Documents\\ ! Anti Ransomeware Honeypot\\honey.docx\r\n\r\nProcess Information:\r\n" +
                                   "\tProcess ID:\t\t0x1a2b\r\n\tProcess Name:\t\tC:\\Users\\me\\AppData\\evil.exe\r\n";
            Assert.Equal(@"C:\Users\me\AppData\evil.exe", EventLogProxy.ProcessNameParser(message));
        }

        [Fact]
        public void PauseTimesFallBackToTheFirstAndSkipUntilRestart()
        {
            var pauseTimes = new PauseTimes();
            // Added out of order: FirstPauseTime is 1, skipping the -1 until-restart entry. An
            // unknown name falls back to the first entry added (-1), and display names keep
            // insertion order.
            pauseTimes.Add("Until restart", -1);
            pauseTimes.Add("10 min", 10);
            pauseTimes.Add("1 min", 1);

            Assert.Equal(1, pauseTimes.FirstPauseTime.MinuteValue);
            Assert.Equal(10, pauseTimes.GetDisplayedPauseTime("10 min").MinuteValue);
            Assert.Equal(-1, pauseTimes.GetDisplayedPauseTime("unknown").MinuteValue);
            Assert.Equal(new[] { "Until restart", "10 min", "1 min" }, pauseTimes.DisplayNames());
        }

        [Fact]
        public void VersionsAndFlagTextsComeBackWhole()
        {
            var options = new JsonSerializerOptions { Converters = { new JsonVersionConverter() } };
            Assert.Equal(new Version(2, 1), JsonSerializer.Deserialize<Version>(JsonSerializer.Serialize(new Version(2, 1), options), options));

            // Each set flag is looked up under its own Description key, and the texts are joined
            // with a comma and a space.
            var language = new Translations { ["AntiRansomware.Dialogs.ReadOnly.Description"] = "read-only", ["AntiRansomware.Dialogs.Hidden.Description"] = "hidden" };
            Assert.Equal("read-only, hidden", language.GetEnumTranslation(MftAttributeFileFlags.ReadOnly | MftAttributeFileFlags.Hidden));
        }

        [Fact]
        public void DataRunsAreDecodedRelativeToTheirPredecessor()
        {
            var attribute = new byte[64];
            attribute[0x04] = 64;
            // The run-list offset at 0x20 points to byte 64, right after this header.
            attribute[0x20] = 0x40;
            var runs = new byte[] { 0x21, 0x10, 0xE8, 0x03, 0x11, 0x08, 0x38, 0x11, 0x04, 0xF0, 0x00 };
            // 64 header bytes + 11 run bytes + 53 padding bytes = 128, the attribute length
            // written next.
            var buffer = attribute.Concat(runs).Concat(new byte[53]).ToArray();
            buffer[0x04] = 128;

            var result = new NtfsScanner().MFTDataRuns(buffer, 0);

            Assert.Equal(new long[] { 16, 8, 4 }, result.Select(r => r.Length));
            // Each place is relative to the one before: 1000, then +56 gives 1056, then -16 gives
            // 1040.
            Assert.Equal(new long[] { 1000, 1056, 1040 }, result.Select(r => r.Place));
        }

        /// <summary>
        /// A language with no text for a missing key.
        /// </summary>
        private class Translations : Hashtable, ILanguage
        {
            public string GetTranslation(string key) => this[key] as string;
        }
    }
}
