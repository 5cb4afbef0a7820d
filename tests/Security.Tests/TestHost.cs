using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using AbCommons.Models;
using AbDefault;
using AntiRansomware.Model;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Security.Tests
{
    /// <summary>
    /// One temporary Windows host for all tests: the stand-ins of stubs/bin first on PATH, their state,
    /// the registry and the event log in a temporary folder. Child processes inherit it.
    /// </summary>
    public static class TestHost
    {
        public static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
        public static readonly string State = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "security-tests-" + Guid.NewGuid().ToString("N"))).FullName;
        public static readonly string Stubs = Path.GetFullPath(Path.Combine(Bin, "../../../../../stubs/bin"));

        static TestHost()
        {
            Environment.SetEnvironmentVariable("PATH", Stubs + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
            Environment.SetEnvironmentVariable("STUB_STATE_DIR", State);
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(State, "registry"));
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + Path.Combine(State, "eventlog"));
        }

        /// <summary>
        /// The app's services as App fills them, the app-data folder in State (the trial build's folder limit on).
        /// </summary>
        public static void StartApp()
        {
            AbstractApplication.AppInformation = new AppInformation { AppName = Path.Combine(State, "AntiRansomware"), Features = new ARFeatures { LimitFolder = true } };
            AbstractApplication.Log = new AbLog.AbLogger(Path.Combine(State, "AntiRansomware", "log.txt"));
        }

        public static string SafeBoot => File.Exists(Path.Combine(State, "bcdedit.safeboot")) ? File.ReadAllText(Path.Combine(State, "bcdedit.safeboot")).Trim() : null;

        public static string LastShutdown => File.ReadAllLines(Path.Combine(State, "shutdown.requests")).Last();

        public static string Userinit => (string)Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion\Winlogon").GetValue("Userinit");

        public static Process Start(string program, string arguments)
        {
            return Process.Start(new ProcessStartInfo(program, arguments) { UseShellExecute = false });
        }
    }
}
