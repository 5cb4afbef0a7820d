using System;
using System.Windows.Forms;

namespace AntiRansomware.Shared.WindowsRuntimeModelHelper
{

    public static class WindowsRuntimeModeProxy
    {

        /// <summary>
        /// Sets the next boot to safe mode and adds the program to the registry startup.
        /// Turns the machine off when already in safe mode or when safe mode boot could not be set, otherwise reboots.
        /// </summary>
        /// <param name="startUpProgram"></param>
        /// <param name="logaction"></param>
#pragma warning disable CS3001 // Argument type is not CLS-compliant
        public static void ShutdownToSafemode(string startUpProgram, Action<string> logaction)
#pragma warning restore CS3001 // Argument type is not CLS-compliant
        {

            // Both safe mode variants count, with or without networking.
            bool inSafeMode = SystemInformation.BootMode == BootMode.FailSafeWithNetwork || SystemInformation.BootMode == BootMode.FailSafe;
            logaction("ShutdownToSafemode:inSafeMode");
            // The program is added to startup even when the safe mode boot could not be set.
            bool failedToSetToSafemode = !SafeMode.SetSafeModeBoot(logaction);
            logaction("ShutdownToSafemode:failedToSetToSafemode");
            StartUp.AddProgramToRegistryStartup(startUpProgram, logaction);
            logaction("ShutdownToSafemode:AddProgramToRegistryStartup");
            logaction(DateTime.Now.ToString() + " Shutdown - inSafeMode?" + inSafeMode.ToString() + " failedToSetToSafemode: " + failedToSetToSafemode.ToString());
  
            // A reboot would only come back to safe mode again, or to normal mode if the flag was
            // not set, so the machine is turned off instead.
            if (inSafeMode || failedToSetToSafemode)
            {
                Shutdown.Turnoff(logaction);
                return;
            }
            Shutdown.Reboot(logaction);
        }


        /// <summary>
        /// First reset SafeModeBoot!
        /// ReverseChanges: RemoveSafeModeBoot, SetDefaultRegistryStartup, Restart 
        /// </summary>
        /// <param name="logaction"></param>
        /// <param name="reboot"></param>
#pragma warning disable CS3001 // Argument type is not CLS-compliant
        public static void ReverseAllChangesToDefault(Action<string> logaction, bool reboot = false)
#pragma warning restore CS3001 // Argument type is not CLS-compliant
        {
            // The safe mode boot is removed first so that any following reboot starts in normal
            // mode.
            SafeMode.RemoveSafeModeBoot(logaction);
            StartUp.SetDefaultRegistryStartup(logaction);

            // Without reboot the reverted settings apply only at the next restart.
            if (reboot)
            {
                Shutdown.Reboot(logaction);
            }
        }

    }
}
