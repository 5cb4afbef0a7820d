/*
 * Fixed byte offsets and lengths for reading NTFS Master File Table records. Each OffsetAndLength
 * pairs a start offset with a byte count. Record header offsets count from the record start,
 * attribute header offsets from the attribute start, and the file name and standard information
 * fields from the start of that attribute's content.
 */
using System;

namespace AntiRansomware.Service.FileSystemScanHelper
{
    public class Mft
    {
        // each MFT record has fixed size of 1024 bytes
        public const int SingleEntryLength = 1024;

        /// <summary>
        /// The first attribute begins at the offset stored here; each attribute gives its own size
        /// at MftAttributeHeaderOffsets.Length, which leads to the next one.
        /// </summary>
        public static readonly OffsetAndLength FirstAttribute = new OffsetAndLength(0x14, 0x02);
        public static readonly OffsetAndLength FileType = new OffsetAndLength(0x16, 2);
        public static readonly OffsetAndLength SequenceValue = new OffsetAndLength(0x10, 2);
        public static readonly OffsetAndLength MftRecordNumber = new OffsetAndLength(0x2C, 4);
        public static readonly OffsetAndLength UpdateSequenceNumber = new OffsetAndLength(0x30, 0x02);
        /// <summary>
        /// The update sequence array holds the bytes that replace the last two bytes of each sector
        /// in the record. With 512-byte sectors a 1024-byte record spans two sectors, hence four
        /// bytes.
        /// </summary>
        public static readonly OffsetAndLength UpdateSequenceArray = new OffsetAndLength(0x32, 0x04);
    }

    /// <summary>
    /// Offsets shared by resident and non-resident attributes; NonResidentFlag decides which
    /// derived layout applies from 0x10 on.
    /// </summary>
    public class MftAttributeHeaderOffsets
    {
        public static readonly OffsetAndLength AttributeType = new OffsetAndLength(0x00, 4);
        public static readonly OffsetAndLength Length = new OffsetAndLength(0x04, 4);
        public static readonly OffsetAndLength NonResidentFlag = new OffsetAndLength(0x08, 1);
        public static readonly OffsetAndLength NameLength = new OffsetAndLength(0x09, 1);
        public static readonly OffsetAndLength OffsetToTheName = new OffsetAndLength(0x0a, 2);
        public static readonly OffsetAndLength Flags = new OffsetAndLength(0x0c, 2);
        public static readonly OffsetAndLength AttributeID = new OffsetAndLength(0x0e, 2);
    }

    public class MftNonResidentAttributeHeaderOffsets : MftAttributeHeaderOffsets
    {
        public static readonly OffsetAndLength StartingVcn = new OffsetAndLength(0x10, 8);
        public static readonly OffsetAndLength LastVcn = new OffsetAndLength(0x18, 8);
        public static readonly OffsetAndLength OffsetToDataruns = new OffsetAndLength(0x20, 2);
        public static readonly OffsetAndLength CompressionUnitSize = new OffsetAndLength(0x22, 2);
        public static readonly OffsetAndLength Padding = new OffsetAndLength(0x24, 4);
        /// <summary>
        /// Allocated size counts whole clusters. With 4096-byte clusters, a 5000-byte stream has a
        /// real size of 5000 and an allocated size of 8192.
        /// </summary>
        public static readonly OffsetAndLength AllocatedSizeOfAttribute = new OffsetAndLength(0x28, 8);
        public static readonly OffsetAndLength RealSizeOfAttribute = new OffsetAndLength(0x30, 8);
        public static readonly OffsetAndLength InitDataSizeOfStream = new OffsetAndLength(0x38, 8);
    }

    public class MftResidentAttributeHeaderOffsets : MftAttributeHeaderOffsets
    {
        /// <summary>
        /// Resident content lies inside the record, OffsetToAttribute bytes from the attribute
        /// start and LengthOfAttribute bytes long.
        /// </summary>
        public static readonly OffsetAndLength LengthOfAttribute = new OffsetAndLength(0x10, 4);
        public static readonly OffsetAndLength OffsetToAttribute = new OffsetAndLength(0x14, 2);
        public static readonly OffsetAndLength IndexedFlag = new OffsetAndLength(0x16, 1);
        public static readonly OffsetAndLength Padding = new OffsetAndLength(0x17, 1);
        /// <summary>
        /// The resident header ends after the Padding byte at 0x17, giving 0x18 = 24 bytes, where
        /// an unnamed attribute's content begins.
        /// </summary>
        public static readonly int ResidentUnnamedAttributeLength = 24;
    }

    /// <summary>
    /// VolumeVersion and ObjectId both equal 0x40, and SymbolicLink and ReparsePoint both equal
    /// 0xc0. A switch can therefore hold only one case label for each of these two values.
    /// </summary>
    public class MftAttributeType
    {
        public const int StandardInformation = 0x10;
        public const int AttributeList = 0x20;
        public const int FileName = 0x30;
        public const int VolumeVersion = 0x40;
        public const int ObjectId = 0x40;
        public const int SecurityDescriptor = 0x50;
        public const int VolumeName = 0x60;
        public const int VolumeInformation = 0x70;
        public const int Data = 0x80;
        public const int IndexRoot = 0x90;
        public const int IndexAllocation = 0xa0;
        public const int Bitmap = 0xb0;
        public const int SymbolicLink = 0xc0;
        public const int ReparsePoint = 0xc0;
        public const int EaInformation = 0xd0;
        public const int Ea = 0xe0;
        public const int LoggedUtilityStream = 0x0100;
    }

    public class MftAttributeFile
    {
        /// <summary>
        /// The name starts at 0x42. NTFS stores it in UTF-16, so a length byte of 5 means the name
        /// spans 10 bytes.
        /// </summary>
        public const int FileName = 0x42;
        public static readonly OffsetAndLength FileNameLength = new OffsetAndLength(0x40, 1);
        public static readonly OffsetAndLength FileFlags = new OffsetAndLength(0x38, 0x04);
        public static readonly OffsetAndLength RealSize = new OffsetAndLength(0x30, 0x08);
        public static readonly OffsetAndLength AllocatedSize = new OffsetAndLength(0x28, 0x08);
        public static readonly OffsetAndLength FileAccessTime = new OffsetAndLength(0x20, 0x08);
        public static readonly OffsetAndLength FileModificationTime = new OffsetAndLength(0x10, 0x08);
        public static readonly OffsetAndLength FileCreationTime = new OffsetAndLength(0x08, 0x08);
        public static readonly OffsetAndLength FileReferenceToParent = new OffsetAndLength(0x00, 0x08);
    }

    /// <summary>
    /// The four timestamps at 0x00 to 0x18 use the NTFS count of 100-nanosecond intervals since
    /// 1601, which DateTime.FromFileTimeUtc converts.
    /// </summary>
    public class MftAttributeStandardInformation
    {
        /* each has a length of 8 bytes */
        public static readonly OffsetAndLength FileCreationTime = new OffsetAndLength(0x00, 0x08);
        public static readonly OffsetAndLength FileModificationTime = new OffsetAndLength(0x08, 0x08);
        public static readonly OffsetAndLength MftModificationTime = new OffsetAndLength(0x10, 0x08);
        public static readonly OffsetAndLength FileAccessTime = new OffsetAndLength(0x18, 0x08);

        public static readonly OffsetAndLength DosPermissions = new OffsetAndLength(0x20, 4);
        public static readonly OffsetAndLength MaxNumberOfVersions = new OffsetAndLength(0x24, 4);
        public static readonly OffsetAndLength Version = new OffsetAndLength(0x28, 4);
        public static readonly OffsetAndLength ClassId = new OffsetAndLength(0x2C, 4);
        public static readonly OffsetAndLength OwnerId = new OffsetAndLength(0x30, 4);
        public static readonly OffsetAndLength SecurityId = new OffsetAndLength(0x34, 4);
        /// <summary>
        /// Fields from 0x30 up to the UpdateSequenceNumber, which ends at 0x48, exist only when the
        /// attribute content is at least 72 bytes long.
        /// </summary>
        public static readonly OffsetAndLength QuotaCharged = new OffsetAndLength(0x38, 8);
        public static readonly OffsetAndLength UpdateSequenceNumber = new OffsetAndLength(0x40, 8);
    }
}
