/*
 * Polls every two seconds for a process with a given name and id, and reacts when it is missing
 * while no reboot is pending and no shutdown or log-off has been flagged. SystemEvents handlers
 * set a static shutdown flag, which the loop and the safe-mode method read to tell a process
 * ending during shutdown from a real loss. On a real loss it waits up to ten seconds for that
 * flag, then calls ShutdownToSafemode and records the loss. A later pass that reaches the reset
 * step then calls ReverseAllChangesToDefault. Handlers are attached in Start and detached when the
 * loop ends or on Dispose.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Timers;
using Microsoft.Win32;
using WUApiLib;

namespace ARWWatcherService
{
    public class AntiRansomwareMonitor : IDisposable
    {
        /// <summary>
        /// These flags are static, so every instance shares them; the event handlers write them and
        /// the polling loop reads them.
        /// </summary>
        private static bool _windowsIsShuttingDown;
        /// <summary>
        /// Set after safe mode is requested; cleared once the reset step has reversed the changes.
        /// </summary>
        private static bool _lostAntiRansomwareConnection;
        private Action<string> _logaction;
        /// <summary>
        /// The handlers are kept in fields so DetachWindowsEvents removes the same delegate
        /// instances it attached.
        /// </summary>
        private SessionEndingEventHandler _sessionEndingEventHandler;
        private SessionSwitchEventHandler _sessionSwitchEventHandler;
        private SessionEndedEventHandler _sessionEndedEventHandler;
        private EventHandler _eventsThreadShutdownEventHandler;

        /// <summary>
        /// Blocks the calling thread until the token is cancelled. Any exception is logged by its
        /// message only and ends the watching.
        /// </summary>
        public void Start(string pId,string antiRansomwareExecutablePath, string antiRansomwareProcessName, CancellationToken token,Action<string>  logAction)
        {
            _logaction = logAction;
            _windowsIsShuttingDown = false;
            AttachWindowsEvents();
            try
            {
                while (!token.IsCancellationRequested)
                {
                    var processes = Process.GetProcessesByName(antiRansomwareProcessName);
                    // A COM object is created on every pass to read RebootRequired; while a reboot
                    // is pending, the missing-process check is skipped.
                    var systemInfo = (SystemInformation)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("C01B9BA0-BEA7-41BA-B604-D0A36F469133")));

                    if (!systemInfo.RebootRequired && !_windowsIsShuttingDown)
                    {
                        // The process counts as missing when none has this name or none has this
                        // id, so a restarted process with a new id also counts as missing.
                        if (processes.Length == 0 ||
                            processes.All(process => process.Id != int.Parse(pId)))
                        {
                            logAction.Invoke("proname.Length == 0:" + (processes.Length == 0));
                            if (processes.Length != 0)
                            {
                                logAction.Invoke("proname[0].Id != int.Parse(pId):" + processes[0].Id);
                            }

                            logAction.Invoke("Not-Ok");
                            foreach (var process in processes) process.Dispose();
                            SwitchToSafeModeIfWindowsIsNotShuttingDown(antiRansomwareExecutablePath,logAction,token);

                            // After the safe-mode step, continue skips this pass's reset step.
                            Thread.Sleep(2000);
                            continue;
                        }
                    }

                    foreach (var process in processes) process.Dispose();
                    // Reached when the process is present, a reboot is pending or shutdown is
                    // flagged, so the changes are reversed once after a safe-mode request.
                    if (_lostAntiRansomwareConnection)
                    {
                        logAction.Invoke("reset WindowsRuntimeModeProxy");
                        AntiRansomware.Shared.WindowsRuntimeModelHelper.WindowsRuntimeModeProxy.ReverseAllChangesToDefault(logAction, false);
                        _lostAntiRansomwareConnection = false;
                    }
                    Thread.Sleep(2000);
                }
                logAction.Invoke("Stop watching");
                
            }
            catch (Exception ex)
            {
                logAction.Invoke(ex.Message);
            }

            // Runs after both normal and exception exits, because the catch block swallows the
            // exception.
            DetachWindowsEvents();
        }

        /// <summary>
        /// Polls in 100 ms steps up to 10000 ms, at most 100 checks, so a shutdown event within
        /// about ten seconds, or a cancellation, cancels the action. Only when neither appears does
        /// it set the lost flag and request safe mode.
        /// </summary>
        private void SwitchToSafeModeIfWindowsIsNotShuttingDown(string antiRansomwareExecutablePath, Action<string> logAction, CancellationToken token)
        {
            logAction.Invoke("waitforWindowsShutDownTime");

            int waitforWindowsShutDownTime = 10000;
            while (waitforWindowsShutDownTime>0 && !_windowsIsShuttingDown && !token.IsCancellationRequested)
            {
                waitforWindowsShutDownTime -= 100;
                Thread.Sleep(100);
            }

            if (_windowsIsShuttingDown || token.IsCancellationRequested)
            {
                logAction.Invoke("False alarm windows is shutting down.");
                return;
            }

            _lostAntiRansomwareConnection = true;

            logAction.Invoke("_windowsIsShutingdown = false");
            AntiRansomware.Shared.WindowsRuntimeModelHelper.WindowsRuntimeModeProxy.ShutdownToSafemode(antiRansomwareExecutablePath, logAction);

          
        }

        private void AttachWindowsEvents()
        {
            _sessionEndingEventHandler = new SessionEndingEventHandler(SystemEventsOnSessionEnding);
            _sessionSwitchEventHandler = new SessionSwitchEventHandler(SystemEventsOnSessionSwitch);
            _sessionEndedEventHandler = new SessionEndedEventHandler(SystemEventsOnSessionEnded);
            _eventsThreadShutdownEventHandler = new EventHandler(SystemEvents_EventsThreadShutdown);
            SystemEvents.SessionEnding += _sessionEndingEventHandler;
            SystemEvents.SessionSwitch += _sessionSwitchEventHandler;
            SystemEvents.SessionEnded += _sessionEndedEventHandler;
            SystemEvents.EventsThreadShutdown += _eventsThreadShutdownEventHandler;
        }

        private void SystemEvents_EventsThreadShutdown(object sender, EventArgs e)
        {
            _logaction.Invoke("WindowsShutsDown - SystemEvents_EventsThreadShutdown");
            WindowsShutsDown();
        }

        private void DetachWindowsEvents()
        {
            SystemEvents.SessionEnding -= _sessionEndingEventHandler;
            SystemEvents.SessionSwitch -= _sessionSwitchEventHandler;
            SystemEvents.SessionEnded -= _sessionEndedEventHandler;
            SystemEvents.EventsThreadShutdown -= _eventsThreadShutdownEventHandler;
        }
        private void SystemEventsOnSessionEnded(object sender, SessionEndedEventArgs e)
        {
            _logaction.Invoke("WindowsShutsDown - SystemEventsOnSessionEnded");
            WindowsShutsDown();
        }

        private void SystemEventsOnSessionSwitch(object sender, SessionSwitchEventArgs e)
        {
            // Locking, unlocking and switching users leave the protection running; only a log-off ends it.
            if (e.Reason == SessionSwitchReason.SessionLogoff)
            {
                _logaction.Invoke("WindowsShutsDown - SystemEventsOnSessionSwitch");
                WindowsShutsDown();
            }
        }

        /// <summary>
        /// Every session-ending notice counts as shutdown; the reason in the event arguments is not
        /// checked.
        /// </summary>
        private void SystemEventsOnSessionEnding(object sender, SessionEndingEventArgs e)
        {
            _logaction.Invoke("WindowsShutsDown - SystemEventsOnSessionEnding");
            WindowsShutsDown();
        }

        /// <summary>
        /// Removing handlers that are already removed does nothing, so calling Dispose after Start
        /// has returned has no further effect.
        /// </summary>
        public void Dispose()
        {
            DetachWindowsEvents();
        }

        /// <summary>
        /// This only sets the flag; nothing here resets it except the next call to Start.
        /// </summary>
        private void WindowsShutsDown()
        {
            _logaction.Invoke("WindowsShutsDown");
            _windowsIsShuttingDown = true;
        }

     
    }
}
