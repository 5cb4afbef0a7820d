/*
 * Reads a drive's NTFS master file table directly through DiskReader and turns each record into a
 * FileEntry with name, sizes, times, attributes and a directory path. Scan and ScanEnumerable call
 * ScanInternal, which normalises the drive letter and checks format and privileges. ScanInternal
 * then reads the boot sector to find the MFT, decodes the data runs of the MFT's own Data
 * attribute, and reads the runs in parallel, each with its own DiskReader.
 * GetFileEntryFromMftEntry decodes every record, and the entries it keeps are collected in a
 * concurrent queue. Afterwards a dictionary keyed by Id lets each entry's ParentId chain be walked
 * to build its path. OnlyDeletedFiles chooses which records are kept, and IgnoreDuplicatedFileIds
 * decides whether repeated Ids throw; Win32Api and OffsetAndLength hold supporting declarations.
 */
using System;
using System.Runtime.InteropServices;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Text;
using System.Threading;
using System.Collections.Concurrent;
using AbDefault;
using System.Threading.Tasks;
using Microsoft.Win32.SafeHandles;
using ZetaLongPaths;

namespace AntiRansomware.Service.FileSystemScanHelper
{
    public class NtfsScanner : IDisposable, IDriveScanner
    {
        /// <summary>
        /// Byte offset on the volume of the MFT record most recently read in ScanInternal, computed
        /// from the run's starting cluster plus the offset inside that run.
        /// </summary>
        private long _mftEntryOffset;
        /// <summary>
        /// Turns the boot sector's MFT cluster number into a sector number for DiskReader.Read. For
        /// example, cluster 786432 with 8 sectors per cluster gives sector 6291456.
        /// </summary>
        private long GetMftSectorFromBootSector(byte[] bootSector)
        {
            var mftOffset = ByteOrderConverter.LittleEndianToLong(bootSector, BootSector.MftOffset);
            var sectorsPerCluster = ByteOrderConverter.LittleEndianToLong(bootSector, BootSector.SectorsPerCluster);
            return (mftOffset * sectorsPerCluster);
        }

        /// <summary>
        /// ScanInternal passes the normalised lowercase letter here, and DriveInfo resolves it to
        /// that volume.
        /// </summary>
        public bool IsNtfs(string drive)
        {
            DriveInfo info = new DriveInfo(drive);
            return (info.DriveFormat == "NTFS");
        }

        /// <summary>
        /// Tests that the byte range [offset, offset + count) lies inside the buffer. It compares
        /// against Length - count so that a large offset plus count cannot overflow int. With a
        /// 1024-byte buffer, offset 1000 and count 24 pass, while count 25 fails. The parsing
        /// methods call it before each read, so a malformed record makes them return early.
        /// </summary>
        private static bool IsWithin(byte[] buffer, int offset, int count)
        {
            return offset >= 0 && count >= 0 && offset <= buffer.Length - count;
        }

        /// <summary>
        /// Handles one file name attribute whose header starts at offset and copies its name,
        /// sizes, parent reference, flags and, where still unset, its times into the entry.
        /// </summary>
        private void AddFileAttributeInformationsToEntry(int offset, byte[] mftEntry, FileEntry entry)
        {
            if (!IsWithin(mftEntry, offset, MftResidentAttributeHeaderOffsets.ResidentUnnamedAttributeLength))
                return;
            // The attribute header holds the content position relative to the start of the header,
            // not of the record.
            var contentOffset = offset + (int)(ByteOrderConverter.LittleEndianToLong(mftEntry, MftResidentAttributeHeaderOffsets.OffsetToAttribute, offset));
            if (!IsWithin(mftEntry, contentOffset, MftAttributeFile.FileName))
                return;

            // The length is stored as a single byte and counts UTF-16 characters, so the byte
            // count is twice this value; a length of 12 means 24 bytes.
            var fileNameLength = mftEntry[contentOffset + MftAttributeFile.FileNameLength];
            if (!IsWithin(mftEntry, contentOffset + MftAttributeFile.FileName, fileNameLength * 2))
                return;
            // Interning lets the many records that carry the same name share one string instance.
            var name = String.Intern(Encoding.Unicode.GetString(mftEntry, contentOffset + MftAttributeFile.FileName, fileNameLength * 2));

            // A record can hold more than one file name attribute, and this block decides which
            // name stays. The first name seen is kept, and a later name replaces it only if it is
            // longer. There is one exception: when the kept name is not 8 characters, the new name
            // is at most 12, and the kept name contains a space, the kept name stays. For example,
            // kept "ab" and new "abcdefgh.txt" (12 chars, no space in "ab") leads to replacement.
            if (entry.Name == null)
                entry.Name = name;
            else if (entry.Name.Length < name.Length)
            {
                if (entry.Name.Length != 8 && name.Length <= 12)
                {
                    // if there is already a name determined, see if it is a long name or a dos name
                    var containsDosName = entry.Name.Contains(' ');
                    if (!containsDosName)
                        entry.Name = name;
                    // else skip
                }
                else
                    entry.Name = name;
            }

            // Sizes, parent reference and flags are overwritten by every file name attribute
            // processed. A later Data attribute overwrites the sizes again. CreatePaths looks
            // ParentId up among the Ids built in GetFileEntryFromMftEntry, so both must use the
            // same record and sequence layout.
            entry.RealSize = ByteOrderConverter.LittleEndianToLong(mftEntry, MftAttributeFile.RealSize, contentOffset);
            entry.ParentId = (ulong)ByteOrderConverter.LittleEndianToLong(mftEntry, MftAttributeFile.FileReferenceToParent, contentOffset);
            entry.AllocatedSize = ByteOrderConverter.LittleEndianToLong(mftEntry, MftAttributeFile.AllocatedSize, contentOffset);
            entry.Attributes = TransformAttributes((MftAttributeFileFlags)ByteOrderConverter.LittleEndianToLong(mftEntry, MftAttributeFile.FileFlags, contentOffset));
            // attention: we will discard the attributes stored in the index allocation because they mostly contain zeros!
            if (entry.LastAccessTime == DateTime.MinValue)
                entry.LastAccessTime = ByteOrderConverter.NtfsFileTimeToDateTime(
                    (ulong)ByteOrderConverter.LittleEndianToLong(mftEntry, MftAttributeFile.FileAccessTime, contentOffset));
            // Times are filled here only while still at DateTime.MinValue. If the standard
            // information attribute was handled first, its times win. If it comes later,
            // AddStandardInformationToEntry overwrites these.
            if (entry.CreationTime == DateTime.MinValue)
                entry.CreationTime = ByteOrderConverter.NtfsFileTimeToDateTime(
                    (ulong)ByteOrderConverter.LittleEndianToLong(mftEntry, MftAttributeFile.FileCreationTime, contentOffset));
            if (entry.ModificationTime == DateTime.MinValue)
                entry.ModificationTime = ByteOrderConverter.NtfsFileTimeToDateTime(
                    (ulong)ByteOrderConverter.LittleEndianToLong(mftEntry, MftAttributeFile.FileModificationTime, contentOffset));
        }

        /// <summary>
        /// Maps each NTFS flag bit to its FileAttributes counterpart one test at a time, rather
        /// than by casting. Bits with no test here are dropped, so Hidden plus Archive yields
        /// FileAttributes.Hidden | FileAttributes.Archive and nothing else.
        /// </summary>
        private static FileAttributes TransformAttributes(MftAttributeFileFlags flags)
        {
            FileAttributes result = 0;
            if ((flags & MftAttributeFileFlags.System) == MftAttributeFileFlags.System)
                result = result | FileAttributes.System;
            if ((flags & MftAttributeFileFlags.Hidden) == MftAttributeFileFlags.Hidden)
                result = result | FileAttributes.Hidden;

            if ((flags & MftAttributeFileFlags.ReadOnly) == MftAttributeFileFlags.ReadOnly)
                result = result | FileAttributes.ReadOnly;
            if ((flags & MftAttributeFileFlags.Archive) == MftAttributeFileFlags.Archive)
                result = result | FileAttributes.Archive;
            if ((flags & MftAttributeFileFlags.Device) == MftAttributeFileFlags.Device)
                result = result | FileAttributes.Device;
            if ((flags & MftAttributeFileFlags.Normal) == MftAttributeFileFlags.Normal)
                result = result | FileAttributes.Normal;
            if ((flags & MftAttributeFileFlags.Temporary) == MftAttributeFileFlags.Temporary)
                result = result | FileAttributes.Temporary;
            if ((flags & MftAttributeFileFlags.SparseFile) == MftAttributeFileFlags.SparseFile)
                result = result | FileAttributes.SparseFile;
            if ((flags & MftAttributeFileFlags.ReparsePoint) == MftAttributeFileFlags.ReparsePoint)
                result = result | FileAttributes.ReparsePoint;
            if ((flags & MftAttributeFileFlags.Compressed) == MftAttributeFileFlags.Compressed)
                result = result | FileAttributes.Compressed;
            if ((flags & MftAttributeFileFlags.Offline) == MftAttributeFileFlags.Offline)
                result = result | FileAttributes.Offline;
            if ((flags & MftAttributeFileFlags.NotContentIndexed) == MftAttributeFileFlags.NotContentIndexed)
                result = result | FileAttributes.NotContentIndexed;
            if ((flags & MftAttributeFileFlags.Encrypted) == MftAttributeFileFlags.Encrypted)
                result = result | FileAttributes.Encrypted;

            if ((flags & MftAttributeFileFlags.Directory) == MftAttributeFileFlags.Directory)
                result = result | FileAttributes.Directory;

            // IndexView is only logged; no FileAttributes value is set for it.
            if ((flags & MftAttributeFileFlags.IndexView) == MftAttributeFileFlags.IndexView)
                AbstractApplication.Log.Debug("NtfsScanner: TransformAttributes - You found a unicorn! ");

            return result;
        }

        /// <summary>
        /// For a non-resident Data attribute, both sizes come from the non-resident header. For a
        /// resident one, RealSize is the content length in the attribute header and AllocatedSize
        /// is left as it was. The 64-byte guard must cover every header field read below.
        /// </summary>
        private void AddDataAttributeInformationsToEntry(int offset, byte[] mftEntry, int bytesPerCluster, FileEntry entry)
        {
            if (!IsWithin(mftEntry, offset, 64))
                return;
            if (ByteOrderConverter.LittleEndianToLong(mftEntry, MftAttributeHeaderOffsets.NonResidentFlag, offset) == 1)
            {
                entry.RealSize = ByteOrderConverter.LittleEndianToLong(mftEntry, MftNonResidentAttributeHeaderOffsets.RealSizeOfAttribute, offset);
                entry.AllocatedSize = ByteOrderConverter.LittleEndianToLong(mftEntry, MftNonResidentAttributeHeaderOffsets.AllocatedSizeOfAttribute, offset);
            }
            else
                entry.RealSize = ByteOrderConverter.LittleEndianToLong(mftEntry, MftResidentAttributeHeaderOffsets.LengthOfAttribute, offset);
        }

        /// <summary>
        /// Copies access, creation and modification times, the update sequence number and the
        /// charged quota from the standard information attribute content. These always overwrite
        /// whatever the file name attribute set.
        /// </summary>
        private void AddStandardInformationToEntry(int offset, byte[] mftEntry, FileEntry entry)
        {
            if (entry.Id == 281474976726702)
                AbstractApplication.Log.Debug("NtfsScanner: GetFileEntryFromMftEntry - ");

            if (!IsWithin(mftEntry, offset, MftResidentAttributeHeaderOffsets.ResidentUnnamedAttributeLength))
                return;
            var contentOffset = offset + (int)(ByteOrderConverter.LittleEndianToLong(mftEntry, MftResidentAttributeHeaderOffsets.OffsetToAttribute, offset));
            // 72 bytes of content must be present so that every field read below, up to the update
            // sequence number, lies inside the record.
            if (!IsWithin(mftEntry, contentOffset, 72))
                return;
            entry.LastAccessTime = ByteOrderConverter.NtfsFileTimeToDateTime((ulong)ByteOrderConverter.LittleEndianToLong(mftEntry, MftAttributeStandardInformation.FileAccessTime, contentOffset));
            entry.CreationTime = ByteOrderConverter.NtfsFileTimeToDateTime((ulong)ByteOrderConverter.LittleEndianToLong(mftEntry, MftAttributeStandardInformation.FileCreationTime, contentOffset));
            entry.ModificationTime = ByteOrderConverter.NtfsFileTimeToDateTime((ulong)ByteOrderConverter.LittleEndianToLong(mftEntry, MftAttributeStandardInformation.FileModificationTime, contentOffset));
            entry.Usn = (ulong)ByteOrderConverter.LittleEndianToLong(mftEntry, MftAttributeStandardInformation.UpdateSequenceNumber, contentOffset);
            entry.Quota = (ulong)ByteOrderConverter.LittleEndianToLong(mftEntry, MftAttributeStandardInformation.QuotaCharged, contentOffset);
        }

        /// <summary>
        /// When false, only records of type 1 or 3 are decoded; when true, only records of type 0.
        /// NTFS record flags use bit 0 for in use and bit 1 for directory.
        /// </summary>
        public bool OnlyDeletedFiles { get; set; }
        /// <summary>
        /// Decodes one 1024-byte MFT record into a FileEntry and returns null when the signature is
        /// missing, the type is filtered out, or no name was found. The buffer is patched in place
        /// when its sector-end bytes are restored, which is why ScanInternal allocates a new buffer
        /// for each record.
        /// </summary>
        private FileEntry GetFileEntryFromMftEntry(byte[] mftEntry, int bytesPerCluster)
        {
            var f = new FileEntry();
            // 0x46494c45 = FILE
            if (mftEntry[0] == 0x46 && mftEntry[1] == 0x49 && mftEntry[2] == 0x4c && mftEntry[3] == 0x45)
            {
                var fileType = ByteOrderConverter.LittleEndianToLong(mftEntry, Mft.FileType);

                // ReSharper disable once MergeConditionalExpression
                if ((OnlyDeletedFiles == false && (fileType == 1 || fileType == 3)) || (OnlyDeletedFiles && fileType == 0))
                {
                    ulong record_number = (ulong)ByteOrderConverter.LittleEndianToLong(mftEntry, Mft.MftRecordNumber);
                    ulong sequence_number = (ulong)ByteOrderConverter.LittleEndianToLong(mftEntry, Mft.SequenceValue);

                    //Fix the Update Sequence Array before reading entry

                    //The Update Sequence number is last 2 bytes of each sector, last sector as a special last 2 bytes which must match the Update Sequence Number
                    //These 2 bytes must be changed to those stored in update sequence array

                    //Read the Update Sequence Number and Array
                    ushort update_sequence_number = (ushort)ByteOrderConverter.LittleEndianToLong(mftEntry, Mft.UpdateSequenceNumber);
                    // The cast to char keeps only the low 16 bits, which is the first value of the
                    // update sequence array.
                    char update_sequence_array = (char)ByteOrderConverter.LittleEndianToLong(mftEntry, Mft.UpdateSequenceArray);

                    // Two bytes in the machine's byte order, compared below with the last two
                    // bytes of each 512-byte sector.
                    byte[] sequence = BitConverter.GetBytes((char)update_sequence_number);


                    // Offsets 510 and 511 end the first 512-byte sector. They are replaced only
                    // when they equal the update sequence number; otherwise the bytes stay
                    // unchanged.
                    if (mftEntry[510] == sequence[0] && mftEntry[511] == sequence[1])
                    {
                        byte[] replacement = BitConverter.GetBytes(update_sequence_array);
                        mftEntry[510] = replacement[0];
                        mftEntry[511] = replacement[1];
                    }

                    // The same for the second sector, with the array's second value.
                    if (mftEntry[1022] == sequence[0] && mftEntry[1023] == sequence[1])
                    {
                        // Shifting the same read right by 16 bits yields the array's second 16-bit
                        // value, which belongs at the end of the second sector.
                        byte[] replacement = BitConverter.GetBytes((char)(ByteOrderConverter.LittleEndianToLong(mftEntry, Mft.UpdateSequenceArray) >> 16));
                        mftEntry[1022] = replacement[0];
                        mftEntry[1023] = replacement[1];
                    }

                    // The Id puts the sequence number in the top 16 bits above the record number.
                    // Record 5 with sequence 5 gives 5 + (5 << 48) = 1407374883553285.
                    sequence_number <<= 48;

                    f.Id = record_number + sequence_number;
                    f.FileType = (int)ByteOrderConverter.LittleEndianToLong(mftEntry, Mft.FileType);

                    // Tracks the header offset of the attribute currently being visited, alongside
                    // the list of types and lengths from GetAttributesEx.
                    var firstAttributeOffset = (int)ByteOrderConverter.LittleEndianToLong(mftEntry, Mft.FirstAttribute);

                    foreach(var attribute in GetAttributesEx(mftEntry))
                    {

                        {
                            if (attribute.AttributeType == MftAttributeType.FileName)
                            {
                                AddFileAttributeInformationsToEntry(firstAttributeOffset,
                                    mftEntry, f);
                            }
                            else if (attribute.AttributeType == MftAttributeType.StandardInformation)
                            {
                                AddStandardInformationToEntry(firstAttributeOffset, mftEntry, f);
                            }
                            else if (attribute.AttributeType == MftAttributeType.Data)
                            {
                                AddDataAttributeInformationsToEntry(firstAttributeOffset, mftEntry, bytesPerCluster, f);
                                // This branch returns to the loop without moving
                                // firstAttributeOffset forward.
                                continue;
                            }

                            // Steps past the attribute just visited, using its header length, for
                            // every attribute type except Data.
                            firstAttributeOffset += attribute.Length;
                        }
                    }
                }
            }
            // Records that yielded no name count as not found, and AddMftEntryToList then drops
            // them.
            return string.IsNullOrEmpty(f.Name) ? null : f;
        }

        /// <summary>
        /// Locates the MFT through the boot sector and reads its first record, which describes the
        /// MFT itself. The Data attribute's offset is found by adding the first attribute offset to
        /// the lengths of all attributes before it. For example, 56 plus preceding lengths 96 and
        /// 104 gives 256. That offset is where MFTDataRuns decodes the run list.
        /// </summary>
        private List<DataRun> GetMftFileDataruns(DiskReader reader)
        {
            var bootSector = reader.Read(0, BootSector.Length);
            var mftSector = GetMftSectorFromBootSector(bootSector);
            var mftEntry = reader.Read(mftSector, Mft.SingleEntryLength);
            var offset = GetAttributesEx(mftEntry).TakeWhile(p => p.AttributeType != MftAttributeType.Data).Sum(p => p.Length) +
                (int)ByteOrderConverter.LittleEndianToLong(mftEntry, Mft.FirstAttribute);
            return MFTDataRuns(mftEntry, offset);
        }

        /// <summary>
        /// Both an NTFS format and backup/restore privileges are required; otherwise ScanInternal
        /// returns an empty collection.
        /// </summary>
        private bool IsScannable(string drive)
        {
            return IsNtfs(drive) && Privileges.HasBackupAndRestorePrivileges;
        }

        /// <summary>
        /// Scans every ready NTFS drive that is fixed, or fixed or removable when includeRemovable
        /// is set, and concatenates the results in DriveInfo.GetDrives order. Only the letter of
        /// names such as "C:\" is passed on.
        /// </summary>
        public List<FileEntry> ScanAll(bool includeRemovable = false)
        {
            var fileEntries = new List<FileEntry>();
            foreach (var drive in DriveInfo.GetDrives())
            {
                List<FileEntry> entries;
                if (includeRemovable)
                {
                    if ((drive.DriveType == DriveType.Fixed || drive.DriveType == DriveType.Removable) && drive.IsReady && drive.DriveFormat == "NTFS")
                    {
                        entries = Scan(drive.Name[0].ToString());
                        fileEntries.AddRange(entries);
                    }
                }
                else
                {
                    if (drive.DriveType == DriveType.Fixed && drive.IsReady && drive.DriveFormat == "NTFS")
                    {
                        entries = Scan(drive.Name[0].ToString());
                        fileEntries.AddRange(entries);
                    }
                }
            }
            return fileEntries;
        }

        /// <summary>
        /// Lowercases and strips one trailing volume separator: "C:" becomes "c", while "C:\" only
        /// becomes "c:\" because it does not end with ':'.
        /// </summary>
        private string NormaliseDrive(string drive)
        {
            drive = drive.ToLower();
            if (drive.EndsWith("" + Path.VolumeSeparatorChar))
                drive = drive.Remove(drive.Length - 1, 1);
            return drive;
        }

        private IEnumerable<FileEntry> ScanInternal(string drive)
        {
            drive = NormaliseDrive(drive);
            // A concurrent queue is used because the Parallel.ForEach workers below enqueue into
            // it at the same time.
            var fileEntries = new ConcurrentQueue<FileEntry>();
            if (IsScannable(drive))
            {
                // This reader is used only to read the boot sector and the MFT record that holds
                // the run list.
                using (var mftReader = new DiskReader(drive))
                {
                    var mftDataRuns = GetMftFileDataruns(mftReader);
                    Parallel.ForEach(mftDataRuns, dataRun =>
                    {
                        // Each run gets its own reader so that concurrent seeks and reads do not
                        // move each other's position.
                        using (var reader = new DiskReader(drive))
                        {
                            // Seek takes a sector number, so the run's cluster is multiplied by
                            // sectors per cluster, as GetMftFileDataruns does for Read.
                            reader.Seek(dataRun.Place * reader.SectorsPerCluster);
                            var currentOffset = 0;

                            do
                            {
                                // A new buffer for each record, since GetFileEntryFromMftEntry
                                // rewrites bytes in it.
                                var mftEntry = new byte[Mft.SingleEntryLength];

                                reader.Read(mftEntry, Mft.SingleEntryLength);
                                _mftEntryOffset = dataRun.Place * reader.SectorsPerCluster * reader.BytesPerSector + currentOffset;

                                AddMftEntryToList(reader, fileEntries, mftEntry);
                                // The loop runs until the bytes read, converted to clusters, reach
                                // the run length. With 512-byte sectors, 8 sectors per cluster and
                                // a 2-cluster run, eight 1024-byte records are read; after the
                                // eighth, 8192/512/8 = 2 ends the loop. Being a do-while, it reads
                                // one record even when Length is 0.
                                currentOffset += Mft.SingleEntryLength;
                            }
                            while (((currentOffset / reader.BytesPerSector) / reader.SectorsPerCluster) < dataRun.Length);
                        }
                    });
                }
            }
            // Entries from different runs appear in whatever order the workers enqueued them.
            return fileEntries;
        }

        /// <summary>
        /// Materialises all entries and sets Path on each through CreatePaths. Entries whose path
        /// could not be built are still returned, with Path not set by it.
        /// </summary>
        public List<FileEntry> Scan(string drive)
        {
            var entries = ScanInternal(drive).ToList();
            CreatePaths(entries,drive[0].ToString());
            return entries;
        }

        /// <summary>
        /// Paths are built lazily as the result is enumerated. Entries whose path cannot be built
        /// are left out of the sequence.
        /// </summary>
        public IEnumerable<FileEntry> ScanEnumerable(string drive)
        {
            var entries = ScanInternal(drive).ToList();
            return CreatePathsEnumerable(entries, drive[0].ToString());
        }

        /// <summary>
        /// When true, repeated Ids keep only their first entry in the lookup table. When false, the
        /// ArgumentException from ToDictionary reaches the general catch and is rethrown, with the
        /// repeating groups attached.
        /// </summary>
        public bool IgnoreDuplicatedFileIds { get; set; }

        /// <summary>
        /// Same Id lookup as CreatePaths, but it yields each entry after setting its path. It
        /// reuses a parent's already built path to cut the walk short.
        /// </summary>
        private IEnumerable<FileEntry> CreatePathsEnumerable(List<FileEntry> entries, string drive)
        {
            Dictionary<ulong, FileEntry> lookUpTable;

            try
            {
                lookUpTable = entries.ToDictionary(p => p.Id, o => o);
            }
            catch (ArgumentException e) when (IgnoreDuplicatedFileIds == true)
            {
                lookUpTable = new Dictionary<ulong, FileEntry>();
                for (int i = 0; i < entries.Count; i++)
                {
                    if (!lookUpTable.ContainsKey(entries[i].Id))
                        lookUpTable.Add(entries[i].Id, entries[i]);
                }
            }
            catch (Exception e)
            {
                var exception = new Exception("Problem generating the dictionary, probably same file id's", e);
                var duplicates = entries.GroupBy(x => x.Id)
                    .Where(g => g.Count() > 1)
                    .ToList();
                if (duplicates.Count > 5)
                    duplicates = duplicates.Take(4).ToList();
                exception.Data.Add("Entries", duplicates);
                throw exception;
            }

            foreach (var entry in entries)
            {
                var parentEntry = entry;
                var name = parentEntry.Name;

                // TryGetValue sets parentEntry to null when the parent is unknown, which ends the
                // walk. A record whose parent is itself, as the root directory's is, also ends it,
                // so the root's name is not prepended.
                while (lookUpTable.TryGetValue(parentEntry.ParentId, out parentEntry))
                {
                    if (parentEntry.Id == parentEntry.ParentId)
                        break;
                    // A parent that already has a Path was handled earlier in this enumeration, so
                    // its FullPath is used directly. The first three characters are cut because
                    // the drive prefix is added again below. For example, "c:\Users\docs" plus
                    // "a.txt" becomes "Users\docs\a.txt".
                    if (parentEntry.Path != null)
                    {
                        name = parentEntry.FullPath + Path.DirectorySeparatorChar + name;
                        name = name.Substring(3);
                        break;
                    }
                    name = parentEntry.Name + Path.DirectorySeparatorChar + name;
                }

                // "Windows\System32\x.dll" becomes "C:\Windows\System32\x.dll", whose directory
                // "C:\Windows\System32" then gets a trailing separator. A file in the root gives
                // "C:\", which is already three characters long.
                name = drive + @":\" + name;
                try
                {
                    entry.Path = ZlpPathHelper.GetDirectoryPathNameFromFilePath(name); 
                    if (entry.Path.Count() != 3)
                        entry.Path = string.Intern("" + entry.Path + Path.DirectorySeparatorChar);
                }
                catch (Exception e)
                { // Invalid characters in name -> such a file is suspicious anway
                    continue;
                }

                // Because of yield, the parent shortcut above only helps for parents enumerated
                // before their children.
                yield return entry;
            }

            // Runs only after the caller has enumerated every entry.
            GC.Collect();
        }

        /// <summary>
        /// Builds every entry's path by walking the full ParentId chain each time, with no reuse of
        /// parent paths. The lookup table and duplicate handling follow the same rules as
        /// CreatePathsEnumerable.
        /// </summary>
        private void CreatePaths(List<FileEntry> entries, string drive)
        {
            Dictionary<ulong, FileEntry> lookUpTable;

            try
            {
                lookUpTable = entries.ToDictionary(p => p.Id, o => o);
            }
            catch (ArgumentException e) when (IgnoreDuplicatedFileIds == true)
            {
                lookUpTable = new Dictionary<ulong, FileEntry>();
                for (int i=  0; i < entries.Count; i++)
                {
                    if (!lookUpTable.ContainsKey(entries[i].Id))
                        lookUpTable.Add(entries[i].Id, entries[i]);
                }
            }
            catch (Exception e)
            {
                var exception = new Exception("Problem generating the dictionary, probably same file id's",e);
                var duplicates = entries.GroupBy(x => x.Id)
                    .Where(g => g.Count() > 1)
                    .ToList();
                if (duplicates.Count > 5)
                    duplicates = duplicates.Take(4).ToList();
                exception.Data.Add("Entries", duplicates);
                throw exception;
            }

            foreach (var entry in entries)
            {
                var parentEntry = entry;
                var name = parentEntry.Name;

                while (lookUpTable.TryGetValue(parentEntry.ParentId, out parentEntry))
                {
                    if (parentEntry.Id == parentEntry.ParentId)
                        break;
                    name = parentEntry.Name + Path.DirectorySeparatorChar + name;
                }

                name = drive + @":\" + name;
                try
                {
                    // The root directory "c:\" already ends with a separator.
                    entry.Path = ZlpPathHelper.GetDirectoryPathNameFromFilePath(name).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                }
                catch (Exception)
                { // Invalid characters in name -> such a file is suspicious anway
                    // An entry with an invalid name keeps its previous Path and remains in the
                    // list.
                    continue;
                }
            }

            GC.Collect();
        }

        /// <summary>
        /// The characters Path reports as invalid in paths, fetched once and shared by all
        /// instances.
        /// </summary>
        private static char[] _invalidChars = Path.GetInvalidPathChars();

        /// <summary>
        /// Called concurrently from the ScanInternal workers. Records that decode to null are not
        /// queued.
        /// </summary>
        private void AddMftEntryToList(DiskReader reader,
                                ConcurrentQueue<FileEntry> fileEntries, byte[] mftEntry)
        {
            var fileEntry = GetFileEntryFromMftEntry(mftEntry, reader.SectorsPerCluster * reader.BytesPerSector);
            if (fileEntry != null)
                fileEntries.Enqueue(fileEntry);
        }

        /// <summary>
        /// Decodes the run list of the non-resident attribute at attributeOffset and then turns the
        /// relative offsets into absolute clusters. Each run starts with a header byte: the low
        /// nibble is the length field size and the high nibble is the offset field size. For
        /// example, 0x31 means 1 + 3 + 1 = 5 bytes. Decoding stops at a 0x00 byte, at the
        /// attribute's length, or at the buffer end.
        /// </summary>
        public List<DataRun> MFTDataRuns(byte[] buffer, int attributeOffset)
        {
            var result = new List<DataRun>();

            if (!IsWithin(buffer, attributeOffset, 64))
                return result;

            var runOffset = (int)ByteOrderConverter.LittleEndianToLong(buffer, MftNonResidentAttributeHeaderOffsets.OffsetToDataruns, attributeOffset);
            var length = ByteOrderConverter.LittleEndianToLong(buffer, MftAttributeHeaderOffsets.Length, attributeOffset);

            while (IsWithin(buffer, attributeOffset + runOffset, 1) && buffer[(attributeOffset + runOffset)] != 0x00)
            {
                var current = buffer[attributeOffset + runOffset];

                var lengthSize = current % 16;
                var offsetSize = current / 16;

                var runSize = lengthSize + offsetSize + 1;
                // A run that would reach or pass the attribute's declared length ends decoding.
                if (runOffset + runSize >= length)
                    break;
                if (!IsWithin(buffer, attributeOffset + runOffset, runSize))
                    break;
                var runData = new Byte[runSize];
                Array.Copy(buffer, attributeOffset + runOffset, runData, 0, runSize);

                result.Add(new DataRun(runData));
                runOffset = runOffset + runSize;
            }

            // prev starts at zero, so the first run keeps its value as absolute, and each later
            // one is added to the previous result. For example, offsets 0x0C0000, +0x1000 and
            // -0x200 give 786432, 790528 and 790016.
            long prev = 0;

            foreach (var run in result)
            {
                if (prev != 0)
                {
                    run.Place = prev + (run.IsNegative ? run.Place * -1 : run.Place);
                    prev = run.Place;
                }
                else prev = run.Place;
            }
            return result;
        }

        /// <summary>
        /// One decoded run: a length in clusters and a starting cluster. The starting cluster is
        /// relative to the previous run until MFTDataRuns rewrites it.
        /// </summary>
        public class DataRun
        {
            private long _place;
            private long _length;
            private bool _isNegative;

            public DataRun(byte[] buffer)
            {
                var lengthSize = buffer[0] % 16;
                var offsetSize = buffer[0] / 16;

                // Field sizes above 8 bytes cannot fit a long, so Place and Length stay at zero.
                if (lengthSize > 8 || offsetSize > 8)
                    return;

                var lengthBuffer = new byte[8];
                var offsetBuffer = new byte[8];

                // The little-endian fields are copied into zero-padded 8-byte buffers, so ToInt64
                // reads them as positive values of the given width.
                Array.Copy(buffer, 1, lengthBuffer, 0, lengthSize);
                Array.Copy(buffer, lengthSize + 1, offsetBuffer, 0, offsetSize);

                _length = BitConverter.ToInt64(lengthBuffer, 0);

                if (_length < 0)
                    _length = 0;

                // If the top bit of the most significant offset byte is set, the offset is
                // negative. XOR with 256^n - 1 (subtraction binds tighter than ^) plus 1 gives its
                // magnitude. For example, with 2 bytes "00 FE", 0xFE00 ^ 0xFFFF = 511, plus 1
                // gives Place 512 with IsNegative set.
                if (offsetSize > 0 && offsetBuffer[offsetSize - 1] >= 0x80)
                {
                    _place = BitConverter.ToInt64(offsetBuffer, 0);
                    _place = (_place ^ (long)Math.Pow(256, offsetSize) - 1) + 1;
                    _isNegative = true;
                }
                else
                    _place = BitConverter.ToInt64(offsetBuffer, 0);
            }

            /// <summary>
            /// Settable so MFTDataRuns can replace the relative offset with the absolute cluster.
            /// </summary>
            public long Place { get { return _place; } set { _place = value; } }
            public long Length { get { return _length; } }
            public bool IsNegative { get { return _isNegative; } }
        }
        /// <summary>
        /// Walks the attribute headers from the record's first attribute offset and records each
        /// type and length. It stops when a header no longer fits, when a length is zero or
        /// negative, after the end marker (read as -1 after the int cast, and still added to the
        /// list), or once the offset passes 1000.
        /// </summary>
        private List<AttributeTypeAndLength> GetAttributesEx(byte[] buffer)
        {
            var attributes = new List<AttributeTypeAndLength>();

            AttributeTypeAndLength attribute;

            var attributeOffset = (int)ByteOrderConverter.LittleEndianToLong(buffer, Mft.FirstAttribute);


            do
            {
                if (!IsWithin(buffer, attributeOffset, 8))
                    break;

                attribute = new AttributeTypeAndLength();

                attribute.AttributeType = (int)ByteOrderConverter.LittleEndianToLong(buffer, MftAttributeHeaderOffsets.AttributeType, attributeOffset);
                attribute.Length = (int)ByteOrderConverter.LittleEndianToLong(buffer, MftAttributeHeaderOffsets.Length, attributeOffset);
                attributes.Add(attribute);
                if (attribute.Length <= 0)
                    break;
                attributeOffset += attribute.Length;
            }
            while (attribute.AttributeType != -1 && attributeOffset <= 1000);

            return attributes;
        }

        #region PInvoke

        private TaskFactory _taskFactory = new TaskFactory();
        /// <summary>
        /// 24 bytes of unmanaged memory held by each instance until Dispose frees them.
        /// </summary>
        private IntPtr _attributePtr = Marshal.AllocHGlobal(24);

        public void Dispose()
        {
            Marshal.FreeHGlobal(_attributePtr);
        }

        #endregion

    }

    /// <summary>
    /// Pairs a byte offset with a field length.
    /// </summary>
    public struct OffsetAndLength
    {
        public OffsetAndLength(long offset, int length)
            : this()
        {
            Offset = offset;
            Length = length;
        }

        /// <summary>
        /// Converting to int yields only Offset, truncated by an unchecked cast, and discards
        /// Length.
        /// </summary>
        public static implicit operator int(OffsetAndLength param)
        {
            return (int)param.Offset;
        }
        public long Offset { get; set; }
        public int Length { get; set; }
    }
    /// <summary>
    ///     Win32Api declares a set of Win32 API functions available for NTFS or FAT volumes
    /// </summary>
    internal class Win32Api
    {
        /// <summary>
        ///     Enumeration values permitted by CreateFile in the dwCreationDisposition parameter
        /// </summary>
        internal enum ECreationDisposition : uint
        {
            /// <summary>
            ///     Creates a new file. The function fails if a specified file exists
            /// </summary>
            New = 1,

            /// <summary>
            ///     Creates a new file, always.
            ///     If a file exists, the function overwrites the file, clears the existing attributes, combines the specified file
            ///     attributes,
            ///     and flags with FILE_ATTRIBUTE_ARCHIVE, but does not set the security descriptor that the SECURITY_ATTRIBUTES
            ///     structure specifies
            /// </summary>
            CreateAlways = 2,

            /// <summary>
            ///     Opens a file. The function fails if the file does not exist
            ///     See section Remarks for GENERIC_READ
            /// </summary>
            OpenExisting = 3,

            /// <summary>
            ///     Opens a file, always
            ///     If a file does not exist, the function creates a file as if dwCreationDisposition is CREATE_NEW
            ///     See section Remarks for GENERIC_WRITE
            /// </summary>
            OpenAlways = 4,

            /// <summary>
            ///     Opens a file and truncates it so that its size is 0 (zero) bytes. The function fails if the file does not exist
            ///     The calling process must open the file with the GENERIC_WRITE access right
            /// </summary>
            TruncateExisting = 5
        }

        /// <summary>
        ///     Enumeration values identifying the requested access to the object
        /// </summary>
        [Flags]
        internal enum EFileAccess : uint
        {
            GenericRead = 0x80000000,

            GenericWrite = 0x40000000,

            GenericExecute = 0x20000000,

            GenericAll = 0x10000000,

            Delete = 0x00010000,

            ReadControl = 0x00020000,

            WriteDAC = 0x00040000,

            WriteOwner = 0x00080000,

            Synchronize = 0x00100000,

            /// <summary>
            /// Combination of Delete, ReadControl, WriteDAC and WriteOwner.
            /// </summary>
            StandardRightsRequired = 0x000F0000,

            /// <summary>
            /// StandardRightsRead, StandardRightsWrite and StandardRightsExecute all carry the same
            /// value as ReadControl.
            /// </summary>
            StandardRightsRead = 0x00020000,

            StandardRightsWrite = 0x00020000,

            StandardRightsExecute = 0x00020000,

            /// <summary>
            /// StandardRightsRequired plus Synchronize.
            /// </summary>
            StandardRightsAll = 0x001F0000,

            SpecificRightsAll = 0x0000FFFF,

            AccessSystemSecurity = 0x01000000,

            MaximumAllowed = 0x02000000
        }

        /// <summary>
        ///     Combination of Enumeration values that can be combined to define an object's sharing mode
        /// </summary>
        [Flags]
        internal enum EFileShareMode : uint
        {
            Read = 0x00000001,

            Write = 0x00000002
        }

        /// <summary>
        ///     Enumeration values for File Attributes
        /// </summary>
        [Flags]
        internal enum EFileAttributes : uint
        {
            None = 0,

            Readonly = 0x00000001,

            Hidden = 0x00000002,

            System = 0x00000004,

            Directory = 0x00000010,

            Archive = 0x00000020,

            Device = 0x00000040,

            Normal = 0x00000080,

            Temporary = 0x00000100,

            SparseFile = 0x00000200,

            ReparsePoint = 0x00000400,

            Compressed = 0x00000800,

            Offline = 0x00001000,

            NotContentIndexed = 0x00002000,

            Encrypted = 0x00004000,

            /// <summary>
            /// From here on, the values are CreateFile flags in the high bits; they share the
            /// dwFlagsAndAttributes parameter with the attribute values above.
            /// </summary>
            Write_Through = 0x80000000,

            Overlapped = 0x40000000,

            NoBuffering = 0x20000000,

            RandomAccess = 0x10000000,

            SequentialScan = 0x08000000,

            DeleteOnClose = 0x04000000,

            /// <summary>
            /// Lets CreateFile open directory handles, and lets a process with backup or restore
            /// privileges open files for those purposes.
            /// </summary>
            BackupSemantics = 0x02000000,

            PosixSemantics = 0x01000000,

            OpenReparsePoint = 0x00200000,

            OpenNoRecall = 0x00100000,

            FirstPipeInstance = 0x00080000
        }

        /// <summary>
        /// Binds to the Unicode CreateFile. It returns an invalid SafeFileHandle on failure, and
        /// SetLastError lets Marshal.GetLastWin32Error report the cause.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "CreateFile", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern SafeFileHandle CreateFile(
            string lpFileName,
            EFileAccess dwDesiredAccess,
            EFileShareMode dwShareMode,
            IntPtr lpSecurityAttributes,
            ECreationDisposition dwCreationDisposition,
            EFileAttributes dwFlagsAndAttributes,
            IntPtr hTemplateFile
            );

        /// <summary>
        /// Reports the volume's sectors per cluster, bytes per sector, and free and total clusters.
        /// It returns false on failure, with the error code available through SetLastError.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetDiskFreeSpace", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool GetDiskFreeSpace(
            string lpRootPathName,
            out uint lpSectorsPerCluster,
            out uint lpBytesPerSector,
            out uint lpNumberOfFreeClusters,
            out uint lpTotalNumberOfClusters
            );
    }
}
