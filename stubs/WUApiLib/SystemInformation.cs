// Stand-in for the COM interop library WUApiLib of the Windows Update Agent (a part of Windows).
// On Windows the class comes from its CLSID; here Marshal.GetTypeFromCLSID is not supported.
using System.IO;
using System.Runtime.InteropServices;

namespace WUApiLib
{
    public interface SystemInformation
    {
        bool RebootRequired { get; }
    }

    [Guid("C01B9BA0-BEA7-41BA-B604-D0A36F469133")]
    public class SystemInformationClass : SystemInformation
    {
        // Debian marks a pending reboot with this file.
        public bool RebootRequired => File.Exists("/var/run/reboot-required");
    }
}
