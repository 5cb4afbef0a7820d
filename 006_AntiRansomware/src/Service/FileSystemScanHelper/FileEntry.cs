/*
 * Holds one file or directory found by a scan: name, parent path, sizes, timestamps, identifiers
 * and attributes. FullPath is rebuilt from Path and Name on every read.
 */
using System;
using System.IO;
using ZetaLongPaths;

namespace AntiRansomware.Service.FileSystemScanHelper
{
    public class FileEntry
    {
        public string Name { get; set; }

        public string Path { get; set; }

        public string FullPath
        {
            get
            {
                // String concatenation treats null as empty, so if either part is null the other
                // part, or an empty string, is returned without combining or interning.
                if (Path == null || Name == null)
                {
                    return Path + Name;
                }

                // if the Attribute is directory, we need the FullPath value to contain a '\' char at the end
                if ((Attributes & FileAttributes.Directory) != 0)
                {
                    // Directories end with a separator, so a directory "docs" under "C:\Data"
                    // comes back with a trailing backslash; interning lets equal paths share one
                    // string instance for the life of the process.
                    return string.Intern(ZlpPathHelper.Combine(Path, Name) + System.IO.Path.DirectorySeparatorChar);
                }

                return string.Intern(ZlpPathHelper.Combine(Path, Name));
            }
        }

        public long RealSize { get; set; }
        public long AllocatedSize { get; set; }

        public DateTime LastAccessTime { get; set; }
        public DateTime ModificationTime { get; set; }
        public DateTime CreationTime { get; set; }

        public UInt64 ParentId { get; set; }
        public int FileType { get; set; }
        public UInt64 Usn { get; set; }
        public UInt64 Id { get; set; }
        public UInt64 Quota { get; set; }
        public FileAttributes Attributes { get; set; }
    }
}
