/*
 * Gives the offsets and widths of fields in the 512-byte NTFS boot sector.
 */
namespace AntiRansomware.Service.FileSystemScanHelper
{
    public class BootSector
    {
        public const int Length = 512;

        public static readonly OffsetAndLength MftOffset = new OffsetAndLength(48, 8);
        public static readonly OffsetAndLength SectorsPerCluster = new OffsetAndLength(13, 1);
        public static readonly OffsetAndLength BytesPerSector = new OffsetAndLength(11, 2);
    }
}
