using System;

namespace AntiRansomware.Shared.WindowsRuntimeModelHelper
{
    public static class SafeMode
    {
        /// <summary>
        /// Sets the next boot of the current Windows installation to minimal safe mode; false when that failed.
        /// </summary>
        public static bool SetSafeModeBoot(Action<string> logaction)
        {
            return WindowsTool.Run("bcdedit.exe", "/set {current} safeboot minimal", logaction);
        }

        public static void RemoveSafeModeBoot(Action<string> logaction)
        {
            WindowsTool.Run("bcdedit.exe", "/deletevalue {current} safeboot", logaction);
        }
    }
}
