/*
 * Scans a drive's file entries through an NtfsScanner and, when a call to it throws, disposes it,
 * swaps in a Win32ApiIndexer and repeats the same call once. The swap is kept, so every later call
 * on this instance goes straight to the Win32ApiIndexer.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AntiRansomware.Service.FileSystemScanHelper
{
    public class DriveScanner : IDriveScanner, IDisposable
    {
        private IDriveScanner _scanner;

        public DriveScanner()
        {
            _scanner = new NtfsScanner();
        }

        public void Dispose()
        {
            (_scanner as NtfsScanner)?.Dispose();
        }

        public IEnumerable<FileEntry> ScanEnumerable(string drive)
        {
            try
            {
                return _scanner.ScanEnumerable(drive);
            }
            catch (Exception e)
            {
                Dispose();
                _scanner = new Win32ApiIndexer();
                return _scanner.ScanEnumerable(drive);
            }
        }

        public List<FileEntry> ScanAll(bool includeRemovable = false)
        {
            try
            {
                // Only ArgumentException triggers the fallback here; any other exception from the
                // first scanner reaches the caller unchanged.
                return _scanner.ScanAll(includeRemovable);
            }
            catch (ArgumentException e)
            {
                Dispose();
                _scanner = new Win32ApiIndexer();
                return _scanner.ScanAll(includeRemovable);
            }
        }

        public List<FileEntry> Scan(string drive)
        {
            try
            {
                // ToList builds the whole result inside the try, so an exception raised while the
                // entries are produced is caught and leads to the fallback.
                return _scanner.Scan(drive).ToList();
            }
            catch (Exception e)
            {
                Dispose();
                _scanner = new Win32ApiIndexer();
                return _scanner.Scan(drive);
            }
        }
    }
}
