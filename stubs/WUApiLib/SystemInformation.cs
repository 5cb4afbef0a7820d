// Stand-in for the COM interop library WUApiLib of the Windows Update Agent (a part of Windows):
// its system information interface, declared as COM interop declares it, so that on Windows the object
// created from its CLSID casts to it. Mono does not support Marshal.GetTypeFromCLSID, so there is no such object here.
using System.Runtime.InteropServices;

namespace WUApiLib
{
    [ComImport]
    [Guid("ADE87BF7-7B56-4275-8FAB-B9B0E591844B")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface SystemInformation
    {
        // Nothing calls it; it holds the first slot of the vtable.
        string OemHardwareSupportLink { get; }

        bool RebootRequired { get; }
    }
}
