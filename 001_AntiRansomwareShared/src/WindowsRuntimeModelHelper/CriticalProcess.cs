using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace AntiRansomware.Shared.WindowsRuntimeModelHelper
{
    public class CriticalProcess
    {

        [DllImport("ntdll.dll", SetLastError = true)]
        private static extern int NtSetInformationProcess(IntPtr hProcess,
            int processInformationClass, ref int processInformation, int processInformationLength);

        public static bool ElevateCurrentProcess(bool enable = true)
        {

            try
            {
                // 1 makes terminating this process a critical failure for the system, and 0 clears
                // that flag again.
                int BreakOnTermination = enable ? 1 : 0;
                int ProcessBreakOnTermination = 0x1D; //29

                // Setting this process class needs the debug privilege, so it is enabled before
                // the native call.
                Process.EnterDebugMode();

                // The returned NTSTATUS is ignored, so true means only that no managed exception
                // was thrown.
                NtSetInformationProcess(Process.GetCurrentProcess().Handle,
                    ProcessBreakOnTermination, ref BreakOnTermination, sizeof(int));
                return true;
            }
            catch (Exception)
            {
                return false;
            }

        }
    }
}
