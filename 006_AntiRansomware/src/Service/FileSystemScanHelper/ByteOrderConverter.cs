/*
 * Reads little-endian integers at fixed offsets in raw byte buffers and converts NTFS file times
 * to UTC DateTime values.
 */
using System;

namespace AntiRansomware.Service.FileSystemScanHelper
{
    internal class ByteOrderConverter
    {
        public static DateTime NtfsFileTimeToDateTime(ulong fileTime)
        {
            var dateTime = new DateTime(1601, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            try
            {
                // FILETIME counts 100-nanosecond intervals since 1601-01-01 UTC, and DateTime
                // ticks have the same size, so the raw value is added as ticks.
                dateTime = dateTime.AddTicks((long)fileTime);
            }
            catch (Exception)
            {
                // A value too large for a long, or one that would pass DateTime.MaxValue, throws
                // here, and the caller gets this fixed date instead.
                dateTime = new DateTime(1990, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            }
            return dateTime;
        }

        internal static long LittleEndianToLong(byte[] buffer, OffsetAndLength offset, int additionalOffset = 0)
        {
            // The field's offset is shifted by additionalOffset, so one field table can be read at
            // several positions in the buffer.
            return LittleEndianToLong(buffer, (int)offset.Offset + additionalOffset, offset.Length);
        }

        internal static long LittleEndianToLong(byte[] buffer, int offset, long length)
        {
            // Only widths of 1, 2, 4 and 8 bytes are read on a little-endian host, and any other
            // width returns 0. The 2- and 4-byte reads are signed, so FF FF becomes -1, while
            // bytes 00 02 at offset 11 give 512 bytes per sector.
            if (BitConverter.IsLittleEndian)
            {
                if (length == 1) return buffer[offset];
                if (length == 2) return BitConverter.ToInt16(buffer, offset);
                if (length == 4) return BitConverter.ToInt32(buffer, offset);
                if (length == 8) return BitConverter.ToInt64(buffer, offset);
            }
            else
            {
                var val = new byte[length];
                Array.Copy(buffer, offset, val, 0, length);
                return BitConverter.ToInt64(val, 0);
            }
            return 0;
        }
    }
}
