using System;

namespace AntiRansomware.Service.FileSystemScanHelper
{
   // https://docs.microsoft.com/de-de/windows/win32/api/winioctl/ns-winioctl-file_enum_data
    /// <summary>
    /// Flags that describe a file or directory.<br></br>
    /// If both the <see cref="System" /> and <see cref="Hidden" /> flags are set for a file, the file is often locked as necessary for device I/O.
    /// </summary>
    [Flags]
    public enum MftAttributeFileFlags
    {
        /// <summary>
        /// Each value is a single bit, so combine with | and test with HasFlag or a mask.
        /// </summary>
        ReadOnly            = 0x00000001,
        Hidden              = 0x00000002,
        System              = 0x00000004,
        Archive             = 0x00000020,
        Device              = 0x00000040,
        Normal              = 0x00000080,
        Temporary           = 0x00000100,
        SparseFile          = 0x00000200,
        ReparsePoint        = 0x00000400,
        Compressed          = 0x00000800,
        Offline             = 0x00001000,
        NotContentIndexed   = 0x00002000,
        Encrypted           = 0x00004000,
        /// <summary>
        /// Directory and IndexView sit in the high bits, far above the ordinary attributes, so a
        /// mask of the low bits excludes them.
        /// </summary>
        Directory           = 0x10000000,
        IndexView           = 0x20000000,
    }
}
