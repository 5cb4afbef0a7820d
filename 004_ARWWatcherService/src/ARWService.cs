/*
 * Runs as a Windows service that watches one process, given by name and id at start, and ends
 * itself on request or at log-off. OnStart reads four start arguments in a fixed order (process
 * id, stop code, executable path, process name). It checks that a matching process exists, then
 * starts a named-pipe listener and runs AntiRansomwareMonitor's loop on a background task. The
 * pipe listener and session log-off both lead to MyStop, which cancels the token the monitor polls
 * and exits the process. The static controller installs, starts and stops the service from another
 * process, passing the same four arguments.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration.Install;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Reflection;
using System.ServiceProcess;
using System.Threading;
using System.Threading.Tasks;
using AntiRansomware.Shared;

namespace ARWWatcherService
{
    public class ARWService : ServiceBase
    {
        private AntiRansomwareMonitor _watcher;
        /// <summary>
        /// Shared with the monitor task; only MyStop cancels it.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// Kept as the raw argument string: the pipe check joins it with the stop code, and the
        /// monitor parses it on every pass.
        /// </summary>
        private  string _pid;
        private string _stopCode;
        private IContainer components;

        public ARWService()
        {
            this.InitializeComponent();
            this.CanHandlePowerEvent = true;
            this.CanHandleSessionChangeEvent = true;
          
            // The service control manager cannot stop this service, so shutdown goes through
            // MyStop instead.
            this.CanStop = false;
        }

        protected override void OnStart(string[] args)
        {
            WriteEventlogMessage("OnStart");
            _cancellationTokenSource = new CancellationTokenSource();
            _watcher = new AntiRansomwareMonitor();
            // This argument order must match the array built in
            // ArwWatcherServiceController.StartService.
            _pid = args[0];
            _stopCode = args[1];
            var antiRansomwareExecutablePath = args[2];
            var antiRansomwareProcessName = args[3];
            // The pipe listener and the monitor start only when the check passes; otherwise the
            // process exits without ever listening.
            if (CheckIfDataValid(antiRansomwareProcessName, _pid))
            {
                StartServer();
                // The monitor loop blocks this task's thread until the token is cancelled or an
                // exception ends the loop.
                var t = new Task(() => { _watcher.Start(_pid, antiRansomwareExecutablePath, antiRansomwareProcessName, _cancellationTokenSource.Token, WriteEventlogMessage); });
                t.Start();

                WriteEventlogMessage("After-OnStart");
            }
            else
            {
                WriteEventlogMessage("OnStart- Failed invalid arguments");
                MyStop();
            }
        }

        /// <summary>
        /// True only when some running process has the given name and exactly the given id. For
        /// example, processes with ids 400 and 512 and a pId of "512" pass, while a pId of "7"
        /// fails. int.Parse throws if pId is not numeric.
        /// </summary>
        private bool CheckIfDataValid(string antiRansomwareProcessName, string pId)
        {
            WriteEventlogMessage("antiRansomwareProcessName " + antiRansomwareProcessName + "pId" + pId);
            var processes = Process.GetProcessesByName(antiRansomwareProcessName);
            if (processes.Length == 0 || processes.All(process => process.Id != int.Parse(pId)))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Cancelling first lets the monitor loop see the token. Environment.Exit then ends the
        /// whole process at once, including the pipe and monitor threads, without the usual service
        /// stop sequence.
        /// </summary>
        private void MyStop()
        {
            WriteEventlogMessage("MyStop");
            _cancellationTokenSource.Cancel();
            Environment.Exit(0);
        }

        /// <summary>
        /// Opens and closes an EventLog for each message under a fixed source name. It is static so
        /// it can be passed to the monitor as its log callback.
        /// </summary>
        private static void WriteEventlogMessage(string message)
        {
            var eventLog = new EventLog();
            eventLog.Source = "AntiRansomewareWatcher";
            eventLog.WriteEntry(message, EventLogEntryType.Information);
            eventLog.Close();

        }
        /// <summary>
        /// The listener runs on a background task and serves one client at a time on the pipe named
        /// ARWPipe, reading lines until that client closes.
        /// </summary>
        private void StartServer()
        {
            Task.Factory.StartNew(() =>
            {
                // A new server waits for the next client once one has gone without the stop code.
                while (true)
                {
                    using (var server = new NamedPipeServerStream("ARWPipe"))
                    {
                        server.WaitForConnection();
                        using (var reader = new StreamReader(server))
                        {
                            using (var writer = new StreamWriter(server))
                            {
                                while (true)
                                {
                                    String request = reader.ReadLine();
                                    // ReadLine returns null when the client disconnects; breaking
                                    // out disposes this server instance.
                                    if (request == null)
                                    {
                                        break;
                                    }
                                    WriteEventlogMessage("Check" + _pid);
                                    // The line must be the process id followed directly by the
                                    // stop code. For example, pid 512 and code abc need the line
                                    // "512abc". Any other line is ignored.
                                    if (request == _pid + _stopCode)
                                    {
                                 
                                            MyStop();
                                    
                                    }
                                }
                            }
                        }
                    }
                }
            });


            
        }

        /// <summary>
        /// A log-off of any session stops the whole service through MyStop; other reasons are only
        /// logged.
        /// </summary>
        protected override void OnSessionChange(SessionChangeDescription changeDescription)
        {
          
            WriteEventlogMessage("OnSessionChange"+ changeDescription.Reason.ToString());
            base.OnSessionChange(changeDescription);
            if (changeDescription.Reason == SessionChangeReason.SessionLogoff)
            {
                MyStop();
            }
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.ServiceName = "Service1";
        }
    }

    /// <summary>
    /// Holds the service entry point and its management helpers. Each public helper checks
    /// IsInstalled first and returns silently when nothing is to be done.
    /// </summary>
    public static class ArwWatcherServiceController
    {
        private static readonly string _arwWatchServiceName = "ARWWatcherService";

        [STAThread]
        private static void Main()
        {
            
            ServiceBase.Run(new ARWService());
        }

        /// <summary>
        /// Runs the assembly's installers as one unit: install, then commit. On any failure it
        /// rolls back, ignores errors from the rollback and rethrows the original exception.
        /// </summary>
        public static void InstallService()
        {
            if (IsInstalled()) return;

            using (AssemblyInstaller installer = GetInstaller())
            {
                IDictionary state = new Hashtable();
                try
                {
                    installer.Install(state);
                    installer.Commit(state);
                }
                catch
                {
                    try
                    {
                        installer.Rollback(state);
                    }
                    catch
                    {
                    }
                    throw;
                }
            }
        }

        /// <summary>
        /// Reading Status throws when no service of this name exists, so any exception there means
        /// not installed.
        /// </summary>
        private static bool IsInstalled()
        {

            using (ServiceController controller = new ServiceController(_arwWatchServiceName))
            {
                try
                {
                    var status = controller.Status;
                }
                catch (Exception)
                {
                    return false;
                }

                return true;
            }
        }

        private static AssemblyInstaller GetInstaller()
        {
            AssemblyInstaller installer = new AssemblyInstaller(typeof(ArwWatcherServiceController).Assembly, null);
            installer.UseNewContext = true;
            return installer;
        }

        /// <summary>
        /// There is no rollback here; an exception from Uninstall reaches the caller.
        /// </summary>
        public static void UninstallService()
        {

            if (!IsInstalled()) return;
            using (AssemblyInstaller installer = GetInstaller())
            {
                IDictionary state = new Hashtable();
               
                    installer.Uninstall(state);
                
            }
        }


        /// <summary>
        /// Starts the service only if it is not running, then waits up to ten seconds for Running.
        /// WaitForStatus throws a timeout exception if that status is not reached.
        /// </summary>
        public static void StartService(string pid, string stopCode, string antiRansomwareExecutablePath, string antiRansomwareProcessName)
        {

            if (!IsInstalled()) return;

            using (ServiceController controller = new ServiceController(_arwWatchServiceName))
            {
                if (controller.Status != ServiceControllerStatus.Running)
                {
                    controller.Start(new[] { pid, stopCode, antiRansomwareExecutablePath, antiRansomwareProcessName });
                    controller.WaitForStatus(ServiceControllerStatus.Running,
                        TimeSpan.FromSeconds(10));
                }
            }
        }

        /// <summary>
        /// Because CanStop is false, this does not go through the service control manager. It hands
        /// the pid and stop code to PipeHelper, whose message the listener in StartServer must
        /// receive as pid followed by stop code.
        /// </summary>
        public static void StopService(string pid, string stopCode)
        {

            if (!IsInstalled()) return;
            using (ServiceController controller = new ServiceController(_arwWatchServiceName))
            {
                if (controller.Status != ServiceControllerStatus.Stopped)
                {
                    PipeHelper.SendStopSignal(stopCode, pid);
                }
            }
        }

       
    }
}
