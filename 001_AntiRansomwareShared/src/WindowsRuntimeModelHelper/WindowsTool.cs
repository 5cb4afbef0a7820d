using System;
using System.Diagnostics;

namespace AntiRansomware.Shared.WindowsRuntimeModelHelper
{
    internal static class WindowsTool
    {
        /// <summary>
        /// Runs a Windows tool by its .exe name and waits for it; true when it ran and exited with 0.
        /// </summary>
        public static bool Run(string tool, string arguments, Action<string> logaction)
        {
            try
            {
                var startInfo = new ProcessStartInfo(tool, arguments)
                {
                    UseShellExecute = false,
                    CreateNoWindow = true
                };
                using (var process = Process.Start(startInfo))
                {
                    process.WaitForExit();
                    logaction?.Invoke(tool + " " + arguments + " exit code: " + process.ExitCode);
                    return process.ExitCode == 0;
                }
            }
            catch (Exception ex)
            {
                logaction?.Invoke(tool + " " + arguments + " failed: " + ex.Message);
                return false;
            }
        }
    }
}
