using System;
using Microsoft.Win32;

namespace AntiRansomware.Shared.WindowsRuntimeModelHelper
{
    public static class StartUp
    {
        private const string WinlogonKey = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\Winlogon";
        private const string UserinitValue = "Userinit";

        /// <summary>
        /// Userinit is a comma-separated list, so the trailing comma lets a program be appended
        /// directly.
        /// </summary>
        private static string DefaultUserinit => Environment.SystemDirectory + @"\userinit.exe,";

        /// <summary>
        /// Winlogon starts every program in Userinit at the next logon, in safe mode too.
        /// </summary>
        public static void AddProgramToRegistryStartup(string program, Action<string> logaction)
        {
            // Replaces the whole value, so only the last program added is kept.
            SetUserinit(DefaultUserinit + program, logaction);
        }

        public static void SetDefaultRegistryStartup(Action<string> logaction)
        {
            SetUserinit(DefaultUserinit, logaction);
        }

        private static void SetUserinit(string value, Action<string> logaction)
        {
            try
            {
                using (var key = Registry.LocalMachine.CreateSubKey(WinlogonKey))
                {
                    key.SetValue(UserinitValue, value, RegistryValueKind.String);
                }
                logaction?.Invoke("Userinit: " + value);
            }
            catch (Exception ex)
            {
                // Failures, such as lacking write access to HKLM, are only logged, never thrown.
                logaction?.Invoke("Userinit failed: " + ex.Message);
            }
        }
    }
}
