using System;

namespace AntiRansomware.Shared.WindowsRuntimeModelHelper
{
    /// <summary>
    /// /f forces programs closed without save prompts; /t 0 means no delay.
    /// </summary>
    public static class Shutdown
    {
        public static void Reboot(Action<string> logaction)
        {
            WindowsTool.Run("shutdown.exe", "/r /f /t 0", logaction);
        }

        public static void Turnoff(Action<string> logaction)
        {
            WindowsTool.Run("shutdown.exe", "/s /f /t 0", logaction);
        }
    }
}
