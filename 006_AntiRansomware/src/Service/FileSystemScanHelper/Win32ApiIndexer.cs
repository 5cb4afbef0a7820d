/*
 * Walks whole drives through the Windows find-file API and turns every file and subdirectory into
 * a FileEntry. ScanAll picks the ready NTFS drives and passes each drive letter to ScanEnumerable.
 * ScanEnumerable builds the root path and hands it to the recursive iterator
 * FindAllFilesInInternal. That iterator is lazy: nothing is read from disk, and no id is handed
 * out, until the caller enumerates it. The _id counter is shared by every scan on one instance and
 * is never reset.
 */
using AntiRansomware.Helper;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace AntiRansomware.Service.FileSystemScanHelper
{
    public class Win32ApiIndexer : IDriveScanner
    {

        /// <summary>
        /// Incremented before each entry is built, so the first id of a fresh indexer is 1 and 0
        /// never names a real entry.
        /// </summary>
        private int _id = 0;


        public const Int32 FindFirstExCaseSensitive = 1;
        public const Int32 FindFirstExLargeFetch = 2;

        enum FindexInfoLevels
        {
            FindExInfoStandard = 0,
            FindExInfoBasic = 1
        }

        enum FindexSearchOps
        {
            FindExSearchNameMatch = 0,
            FindExSearchLimitToDirectories = 1,
            FindExSearchLimitToDevices = 2
        }

        /// <summary>
        /// Returns a search handle together with the first match, or the invalid handle value -1
        /// when nothing matches or the path can't be opened.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32.dll", SetLastError = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        static extern IntPtr FindFirstFileEx(string lpFileName,
                                             FindexInfoLevels fInfoLevelId,
                                             out Win32FindData lpFindFileData,
                                             FindexSearchOps fSearchOp,
                                             IntPtr lpSearchFilter,
                                             Int32 dwAdditionalFlags);

        [System.Runtime.InteropServices.DllImport("kernel32.dll")]
        static extern bool FindClose(IntPtr hFindFile);

        /// <summary>
        /// Field order and types mirror the native find-data structure; the unused fields must stay
        /// so that the size and name fields land at the right offsets.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        struct Win32FindData
        {
            public readonly uint dwFileAttributes;
            readonly System.Runtime.InteropServices.ComTypes.FILETIME ftCreationTime;
            readonly System.Runtime.InteropServices.ComTypes.FILETIME ftLastAccessTime;
            readonly System.Runtime.InteropServices.ComTypes.FILETIME ftLastWriteTime;
            public readonly uint nFileSizeHigh;
            public readonly uint nFileSizeLow;
            readonly uint dwReserved0;
            readonly uint dwReserved1;
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 260)]
            public readonly string cFileName;
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 14)]
            readonly string cAlternateFileName;
        }

        [System.Runtime.InteropServices.DllImport("kernel32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        static extern bool FindNextFile(IntPtr hFindFile, out Win32FindData lpFindFileData);


        /// <summary>
        /// Takes a bare drive letter: "C" becomes "C:\", so passing "C:" would give "C::\" and find
        /// nothing.
        /// </summary>
        public IEnumerable<FileEntry> ScanEnumerable(string directory)
        {
            directory += ":\\";

            return FindAllFilesInInternal(directory);
        }

        /// <summary>
        /// Expects a path that ends in a separator, because the search pattern is formed by
        /// appending "*". A subdirectory's contents are yielded before the subdirectory's own
        /// entry. For example, a root holding folder A with file f gives A id 1 and f id 2, and
        /// yields f with ParentId 1 and then A.
        /// </summary>
        public IEnumerable<FileEntry> FindAllFilesInInternal(string directory)
        {

            Win32FindData findData;
            var findFlags = FindexInfoLevels.FindExInfoStandard;
            int addFlags = 0;

            // When this test finds version 6.1 or later, the search uses the basic info level,
            // which skips short names, and large-fetch buffering; older systems use the standard
            // level with no extra flags.
            if ((Environment.OSVersion.Version.Major >= 6 && Environment.OSVersion.Version.Minor >= 1) || Environment.OSVersion.Version.Major >= 7)
            {
                findFlags = FindexInfoLevels.FindExInfoBasic;
                addFlags = Win32ApiIndexer.FindFirstExLargeFetch;
            }
            IntPtr findHandle = FindFirstFileEx(directory + "*", findFlags, out findData, FindexSearchOps.FindExSearchNameMatch, IntPtr.Zero, addFlags);

            // The invalid handle is -1 at either pointer size; on failure the method yields
            // nothing and has no handle to close.
            if ((IntPtr.Size == 4 && findHandle.ToInt32() != -1) ||
 (IntPtr.Size == 8 && findHandle.ToInt64() != -1))
            {
                do
                {
                    // Files and directories each get a fresh id.
                    if ((findData.dwFileAttributes & (uint)FileAttributes.Directory) != (uint)FileAttributes.Directory)
                    {
                        _id++;
                        // Size joins the two 32-bit halves: high 1 and low 5 give 4294967301
                        // bytes. Every non-directory entry is yielded, with FileType 1.
                        yield return new FileEntry()
                        {
                            Name = findData.cFileName,
                            Path = directory,
                            RealSize = ((long)findData.nFileSizeHigh << 32) + findData.nFileSizeLow,
                            Id = (ulong)(_id),
                            FileType = 1,
                            Attributes = (System.IO.FileAttributes)findData.dwFileAttributes
                        };
                    }
                    else
                    {
                        // Skips "." and "..", which would recurse into the same or the parent
                        // folder, and reparse-point directories such as junctions, which can lead
                        // back up the tree.
                        if (findData.cFileName != "." && findData.cFileName != ".." && (findData.dwFileAttributes & (uint)FileAttributes.ReparsePoint) == 0 && (findData.dwFileAttributes & (uint)FileAttributes.Directory) != 0)
                        {
                            _id++;
                            FileEntry directoryEntry = new FileEntry()
                            {
                                Name = findData.cFileName,
                                Path = directory,
                                RealSize = 0,
                                Id = (ulong)(_id),
                                FileType = 2,
                                Attributes = (System.IO.FileAttributes)findData.dwFileAttributes
                            };


                            // Recurses with the child path plus a trailing separator; for example,
                            // "C:\" and "Users" give "C:\Users\".
                            var fileList = FindAllFilesInInternal(System.IO.Path.Combine(directory, findData.cFileName) + System.IO.Path.DirectorySeparatorChar);


                            foreach (var item in fileList)
                            {
                                // Only the direct children take this directory's Id; deeper
                                // entries keep the one their own directory gave them.
                                if (item.ParentId == 0)
                                {
                                    item.ParentId = directoryEntry.Id;
                                }

                                yield return item;
                            }

                            // The directory's own entry comes last, with FileType 2 and size 0;
                            // this method doesn't set its ParentId, and the enclosing call assigns
                            // it.
                            yield return directoryEntry;
                        }

                    }
                }

                while (FindNextFile(findHandle, out findData));

                FindClose(findHandle);
            }


        }

        /// <summary>
        /// Scans every ready NTFS drive, adds removable drives only when asked, and collects all
        /// entries into one list. IsReady is tested before DriveFormat because reading the format
        /// of a drive that isn't ready throws.
        /// </summary>
        public List<FileEntry> ScanAll(bool includeRemovable = false)
        {

            List<FileEntry> fileEntries = new List<FileEntry>();

            foreach (var drive in DriveInfo.GetDrives())
            {

                List<FileEntry> scanned = null;
                if (includeRemovable == true)
                {
                    if ((drive.DriveType == DriveType.Fixed || drive.DriveType == DriveType.Removable) && drive.IsReady && drive.DriveFormat == "NTFS")
                    {
                        scanned = ScanEnumerable(drive.Name[0].ToString()).ToList();
                        fileEntries.AddRange(scanned);
                    }
                }
                else
                {
                    if (drive.DriveType == DriveType.Fixed && drive.IsReady && drive.DriveFormat == "NTFS")
                    {
                        scanned = ScanEnumerable(drive.Name[0].ToString()).ToList();

                        fileEntries.AddRange(scanned);
                    }
                }

            }

            return fileEntries;
        }
        /// <summary>
        /// Like ScanEnumerable, it takes a bare drive letter; the result is fully enumerated before
        /// it is returned.
        /// </summary>
        public List<FileEntry> Scan(string drive)
        {
            return ScanEnumerable(drive).ToList();
        }
    }
}
