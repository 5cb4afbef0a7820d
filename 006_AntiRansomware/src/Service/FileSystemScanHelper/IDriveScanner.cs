/*
 * Scans one drive into file entries, as a sequence or as a list, or scans all drives, with
 * removable drives optional.
 */
using System.Collections.Generic;

namespace AntiRansomware.Service.FileSystemScanHelper
{
    internal interface IDriveScanner
    {
        IEnumerable<FileEntry> ScanEnumerable(string drive);
        List<FileEntry> Scan(string drive);
        List<FileEntry> ScanAll(bool includeRemovable);
    }
}
