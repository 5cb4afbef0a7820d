using System.Diagnostics;

namespace AntiRansomware.Service
{
    public static class WindowsGroupePolicyProxy
    {
        /// <summary>
        /// Turns on success and failure auditing for the object access category and blocks until
        /// auditpol ends; output is redirected but never read.
        /// </summary>
        public static void Initialise()
        {
            var processStartInfo = new ProcessStartInfo();
            processStartInfo.FileName = "cmd";
            // The category name is localized German, so it works only where Windows uses that
            // name.
            processStartInfo.Arguments =
                "/c auditpol /set /Category:Objektzugriff /success:enable /failure:enable";
            processStartInfo.RedirectStandardOutput = true;
            processStartInfo.RedirectStandardError = true;
            processStartInfo.UseShellExecute = false;
            processStartInfo.CreateNoWindow = true;

            var process = new Process();
            process.StartInfo = processStartInfo;
            process.Start();
            process.WaitForExit();
        }
    }
}
