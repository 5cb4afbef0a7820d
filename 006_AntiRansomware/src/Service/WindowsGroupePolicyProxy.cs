using System.Diagnostics;

namespace AntiRansomware.Service
{
    public static class WindowsGroupePolicyProxy
    {
        /// <summary>
        /// Turns on success and failure auditing for the object access category and blocks until
        /// auditpol ends; its output is logged only when it fails.
        /// </summary>
        public static void Initialise()
        {
            var processStartInfo = new ProcessStartInfo();
            processStartInfo.FileName = "cmd";
            // The object access category by its GUID, which is the same in every display language.
            processStartInfo.Arguments =
                "/c auditpol /set /Category:{6997984A-797A-11D9-BED3-505054503030} /success:enable /failure:enable";
            processStartInfo.RedirectStandardOutput = true;
            processStartInfo.RedirectStandardError = true;
            processStartInfo.UseShellExecute = false;
            processStartInfo.CreateNoWindow = true;

            using (var process = new Process())
            {
                process.StartInfo = processStartInfo;
                process.Start();
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    AbDefault.AbstractApplication.Log?.Error("auditpol failed: " + process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd());
                }
            }
        }
    }
}
