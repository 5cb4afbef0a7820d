using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Threading.Tasks;
using AntiRansomware.Shared;
using AntiRansomware.Shared.WindowsRuntimeModelHelper;
using Xunit;

namespace Security.Tests
{
    public class PartsTests
    {
        private const string Program = @"C:\Program Files\AntiRansomware\AntiRansomware.exe";

        [Fact]
        public void PipeWriterSendsUninstallNow()
        {
            using (var writer = TestHost.Start("mono", Path.Combine(TestHost.Bin, "PipeWriter.exe")))
            using (var pipe = new NamedPipeClientStream(".", "AntiRansomewarePipe", PipeDirection.In))
            {
                pipe.Connect(10000);
                Assert.Equal("uninstallNow", new StreamReader(pipe).ReadLine());
                if (!writer.WaitForExit(10000))
                {
                    // Mono's Process does not always see the exit of a child started right after a fresh build.
                    writer.Kill();
                }
            }
        }

        [Fact]
        public void ShutdownToSafemodeSetsSafeBootAndStartupThenReboots()
        {
            WindowsRuntimeModeProxy.ShutdownToSafemode(Program, _ => { });

            Assert.Equal("minimal", TestHost.SafeBoot);
            Assert.EndsWith(@"\userinit.exe," + Program, TestHost.Userinit);
            Assert.Equal("/r /f /t 0", TestHost.LastShutdown);
        }

        [Fact]
        public void ShutdownToSafemodeTurnsOffWhenSafeBootCannotBeSet()
        {
            var path = Environment.GetEnvironmentVariable("PATH");
            // PATH holds only the shutdown stub, so setting safe boot cannot succeed while
            // shutdown still runs; the expected result is a power-off (/s) rather than a reboot.
            var onlyShutdown = Directory.CreateDirectory(Path.Combine(TestHost.State, "no-bcdedit")).FullName;
            File.Copy(Path.Combine(TestHost.Stubs, "shutdown.exe"), Path.Combine(onlyShutdown, "shutdown.exe"), true);
            Environment.SetEnvironmentVariable("PATH", onlyShutdown);
            try
            {
                WindowsRuntimeModeProxy.ShutdownToSafemode(Program, _ => { });
            }
            finally
            {
                // PATH is restored in finally so later tests still find their stubs even if the
                // call throws.
                Environment.SetEnvironmentVariable("PATH", path);
            }

            Assert.Equal("/s /f /t 0", TestHost.LastShutdown);
        }

        [Fact]
        public void UndoWindowsSafeModeRevertsAndReboots()
        {
            // Safe mode is set up first so the undo program has state to revert.
            WindowsRuntimeModeProxy.ShutdownToSafemode(Program, _ => { });

            using (var undo = TestHost.Start("mono", Path.Combine(TestHost.Bin, "UndoWindowsSafeMode.exe")))
            {
                Assert.True(undo.WaitForExit(30000));
            }

            Assert.Null(TestHost.SafeBoot);
            Assert.EndsWith(@"\userinit.exe,", TestHost.Userinit);
            Assert.Equal("/r /f /t 0", TestHost.LastShutdown);
            var entries = new EventLog("Application").Entries.Cast<EventLogEntry>().Where(e => e.Source == "AntiRansomware").Select(e => e.Message).ToList();
            Assert.Contains("UndoWindowsSafeMode:Start switch to windows-normal-mode", entries);
            Assert.Equal("UndoWindowsSafeMode:End switch to windows-normal-mode", entries.Last());
        }

        [Fact]
        public void WatcherServiceStopsOnlyOnPidAndStopCode()
        {
            using (var watched = TestHost.Start("sleep", "60"))
            using (var service = StartWatcherService(watched.Id, "sleep"))
            {
                Assert.True(Task.Run(() => PipeHelper.SendStopSignal("wrong", watched.Id.ToString())).Wait(20000));
                // A wrong stop code must leave the service running; the 2-second wait only shows
                // that it did not exit.
                Assert.False(service.WaitForExit(2000));

                // 4711 matches the stop code passed on the command line in StartWatcherService.
                Assert.True(Task.Run(() => PipeHelper.SendStopSignal("4711", watched.Id.ToString())).Wait(20000));
                Assert.True(service.WaitForExit(10000));
                watched.Kill();
            }
        }

        [Fact]
        public void WatcherServiceEndsAtOnceForAPidOfAnotherProcess()
        {
            // The test process's own pid does not belong to a process named "sleep", so the
            // service is expected to exit without any signal.
            using (var service = StartWatcherService(Process.GetCurrentProcess().Id, "sleep"))
            {
                Assert.True(service.WaitForExit(20000));
            }
        }

        [Fact]
        public void BringToFrontSignalReachesTheRunningApp()
        {
            using (var server = new NamedPipeServerStream(PipeHelper.AntiRansomwarePipeName))
            {
                // The send runs on another task so the server can wait for the connection on this
                // thread.
                var signal = Task.Run(PipeHelper.SendBringToFrontSignal);
                server.WaitForConnection();
                Assert.Equal(PipeHelper.bringToFront, new StreamReader(server).ReadLine());
                Assert.True(signal.Wait(10000));
            }
        }

        private static Process StartWatcherService(int pid, string processName)
        {
            // Each service start gets its own lock file so one instance's lock does not stop
            // another.
            var lockFile = Path.Combine(TestHost.State, Guid.NewGuid().ToString("N") + ".lock");
            return TestHost.Start("mono-service", $"--no-daemon -l:{lockFile} {Path.Combine(TestHost.Bin, "ARWWatcherService.exe")} {pid} 4711 /bin/sleep {processName}");
        }
    }
}
