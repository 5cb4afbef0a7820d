using System;
using System.Runtime.InteropServices;
using System.Security.Principal;

namespace AntiRansomware.Service.FileSystemScanHelper
{
    /// <summary>
    /// Reading the raw volume needs the backup and restore privileges in this process's token.
    /// </summary>
    public static class Privileges
    {
        /// <summary>
        /// TokenPrivileges in the TOKEN_INFORMATION_CLASS enumeration.
        /// </summary>
        private const int TokenPrivilegesClass = 3;
        /// <summary>
        /// An 8-byte LUID plus 4-byte attributes. The struct is packed to 4, so entries start right
        /// after the 4-byte count.
        /// </summary>
        private const int LuidAndAttributesSize = 12;

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool LookupPrivilegeValue(string systemName, string name, out long luid);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool GetTokenInformation(IntPtr token, int tokenInformationClass, IntPtr tokenInformation, int tokenInformationLength, out int returnLength);

        /// <summary>
        /// A failed lookup or token query counts as not held.
        /// </summary>
        public static bool HasBackupAndRestorePrivileges => Holds("SeBackupPrivilege") && Holds("SeRestorePrivilege");

        private static bool Holds(string privilege)
        {
            try
            {
                using (var identity = WindowsIdentity.GetCurrent())
                {
                    if (!LookupPrivilegeValue(null, privilege, out var luid))
                    {
                        return false;
                    }

                    // This call only reports the buffer size needed, so its false return is
                    // expected and ignored.
                    GetTokenInformation(identity.Token, TokenPrivilegesClass, IntPtr.Zero, 0, out var length);
                    var buffer = Marshal.AllocHGlobal(length);
                    try
                    {
                        if (!GetTokenInformation(identity.Token, TokenPrivilegesClass, buffer, length, out length))
                        {
                            return false;
                        }

                        // TOKEN_PRIVILEGES: a count, then LUID_AND_ATTRIBUTES entries of a LUID and its attributes.
                        var count = Marshal.ReadInt32(buffer);
                        for (var i = 0; i < count; i++)
                        {
                            // A privilege listed in the token counts as held whether enabled or
                            // not, since the attributes are never read.
                            if (Marshal.ReadInt64(buffer, 4 + i * LuidAndAttributesSize) == luid)
                            {
                                return true;
                            }
                        }

                        return false;
                    }
                    finally
                    {
                        Marshal.FreeHGlobal(buffer);
                    }
                }
            }
            catch (Exception)
            {
                // No Windows token API on this host.
                return false;
            }
        }
    }
}
