using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace AntiRansomware.Service.FileSystemScanHelper
{
    public class DiskReader : IDisposable
    {
        /// <summary>
        /// Reads are buffered in runs of 164 sectors of 512 bytes, 83968 bytes, so a whole cluster
        /// run of MFT records can come in one call.
        /// </summary>
        private const int _idealReadLength = 512 * 164;

        public FileStream _diskStream;
        public SafeFileHandle _handle;

        /// <summary>
        ///     Gets the bytes per sector of the volume.
        /// </summary>
        public int BytesPerSector { get; private set; }

        /// <summary>
        ///     Gets the number of sectors in a cluster
        /// </summary>
        public int SectorsPerCluster { get; private set; }

        public string Drive { get; private set; }

        /// <summary>
        /// Sector and cluster sizes are queried before the volume handle is opened, so a drive
        /// letter that does not resolve yields zero sizes rather than failing here; only CreateFile
        /// throws.
        /// </summary>
        public DiskReader(string drive)
        {
            // GetDiskFreeSpace reports zero on failure, and a zero BytesPerSector makes every seek
            // land at offset 0 and Read divide by zero.
            BytesPerSector = Convert.ToInt32(GetSectorSize(drive));
            SectorsPerCluster = Convert.ToInt32(GetClusterSize(drive));
            _handle = GetVolumeHandle(drive);
            _diskStream = new FileStream(_handle, FileAccess.Read, _idealReadLength);
            BytesPerSector = Convert.ToInt32(GetSectorSize(drive));
            SectorsPerCluster = Convert.ToInt32(GetClusterSize(drive));
            Drive = drive;
        }

        /// <summary>
        ///     Gets the number of sectors in a cluster.
        ///     This is needed to calculate the disk location
        /// </summary>
        /// <param name="drive">The drive.</param>
        /// <returns>sectors per cluster</returns>
        private static uint GetClusterSize(string drive)
        {
            uint secsPerClust = 0, dummy;
            Win32Api.GetDiskFreeSpace(drive + ":\\", out secsPerClust,
                out dummy, out dummy, out dummy);
            return secsPerClust;
        }

        /// <summary>
        ///     Gets the number of bytes in a sector
        ///     This is needed to read from a specific sector on a drive and to
        ///     calculate the disk location
        /// </summary>
        /// <param name="drive">The drive letter.</param>
        /// <returns>bytes per sector</returns>
        private static uint GetSectorSize(string drive)
        {
            uint bytesPerSec = 0, dummy;
            Win32Api.GetDiskFreeSpace(drive + ":\\", out dummy,
                out bytesPerSec, out dummy, out dummy);
            return bytesPerSec;
        }

        /// <summary>
        ///     Gets a safe buffer with a handle to a volume.
        /// </summary>
        /// <returns>SafeFileHandle</returns>
        private SafeFileHandle GetVolumeHandle(string drive)
        {
            // The "\\.\C:" form opens the raw volume rather than its root folder, which is what
            // allows byte offsets from the volume start. Write sharing is granted because the
            // mounted volume stays in use by the system while it is read.
            var handle = Win32Api.CreateFile("\\\\.\\" + drive + ":",
                Win32Api.EFileAccess.GenericRead,
                Win32Api.EFileShareMode.Read | Win32Api.EFileShareMode.Write,
                IntPtr.Zero,
                Win32Api.ECreationDisposition.OpenExisting,
                Win32Api.EFileAttributes.Readonly, IntPtr.Zero);
            // Last error is captured right after CreateFile, before any other call can overwrite
            // it.
            if (handle.IsInvalid)
                throw new IOException(
                    "CreateFile() returned invalid handle",
                    new Win32Exception(Marshal.GetLastWin32Error()));
            return handle;
        }

        /// <summary>
        ///     Reads from the current position of the disk stream
        /// </summary>
        /// <param name="sectorData">Where to store the data you read</param>
        /// <param name="length">The length to read</param>
        public void Read(byte[] sectorData, int length)
        {
            _diskStream.Read(sectorData, 0, length);
        }

        /// <summary>
        /// Position is given in sectors, not bytes; sector 3 with 512-byte sectors seeks to byte
        /// 1536.
        /// </summary>
        public void Seek(long fromSector)
        {
            _diskStream.Seek(fromSector * BytesPerSector, SeekOrigin.Begin);
        }

        /// <summary>
        ///     Reads from a sector with respect of length. The whole sectors that span the length are read,
        ///     and the result is trimmed to the requested length.
        /// </summary>
        /// <param name="fromSector">The sector.</param>
        /// <param name="length">The length.</param>
        /// <returns>buffer</returns>
        public byte[] Read(long fromSector, int length)
        {
            // Rounds up to whole sectors because the raw volume is read in sector units; 1100
            // bytes at 512 per sector reads 3 sectors, 1536 bytes.
            var sectors = (int) Math.Ceiling((decimal) length / BytesPerSector);

            var sectorBytes = ReadSectors(fromSector, sectors);

            // Trimming is only needed when length is not a sector multiple; otherwise the sector
            // buffer is already the exact size.
            if (length % BytesPerSector != 0)
                return sectorBytes.Take(length).ToArray();

            return sectorBytes;
        }

        /// <summary>
        ///     Reads a specific amount of sectors, starting from a sector number.
        /// </summary>
        /// <param name="fromSector">The sector to start reading.</param>
        /// <param name="sectors">The sectors to read.</param>
        /// <returns>Buffer byte array</returns>
        public byte[] ReadSectors(long fromSector, int sectors)
        {
            // sectors * BytesPerSector is computed in int, so very large sector counts overflow
            // before allocation.
            var bytes = new byte[sectors * BytesPerSector];
            // The offset is promoted to long by fromSector, so volumes larger than 2 GB can be
            // addressed.
            var offset = fromSector * BytesPerSector;

            _diskStream.Seek(offset, SeekOrigin.Begin);
            _diskStream.Read(bytes, 0, Convert.ToInt32(sectors * BytesPerSector));

            return bytes;
        }

        public void Dispose()
        {
            // A failing stream close is logged and ignored so the handle below is still released.
            try
            {
                _diskStream.Close();
            }
            catch (Exception e)
            {
                Debug.WriteLine("Close failed, but ignoring..");
                Debug.WriteLine(e.Message);
            }

            _handle.Close();
        }
    }
}
