/*
 * Installs the external watcher service through ArwWatcherServiceController, keeps it running, and
 * stops and uninstalls it on request or when Windows reports that the session is ending.
 * Initialise subscribes to the event aggregator. Outside safe mode it then starts or stops the
 * service, depending on the persisted WatcherActiv setting and the install and uninstall flags.
 * Starting installs the service and launches a background loop that calls StartService every three
 * seconds while _shouldBeRunning is true. Stopping clears that flag, then stops and uninstalls the
 * service. The current process id and the per-start stop code go with both the start and the stop
 * calls.
 */
using AbCommons.Helper;
using AbDefault;
using ARWWatcherService;
using Caliburn.Micro;
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using AntiRansomware.Events;

namespace AntiRansomware.Service
{
    /// <summary>
    /// Installs, keeps alive and stops the external watcher service, and stops it when the Windows
    /// session ends or the user logs off.
    /// </summary>
    public class AntiRansomwareWatcherControllerService
        : IDisposable,
        IHandle<UninstallAntiRansomwareWatcherEvent>,
        IHandle<StartAntiRansomwareWatcherEvent>,
        IHandle<StopAntiRansomwareWatcherEvent>
    {
        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// The delegates are kept in fields so that Dispose removes the same instances the
        /// constructor attached to the static SystemEvents events.
        /// </summary>
        private readonly SessionEndingEventHandler _sessionEndingEventHandler;
        private readonly SessionSwitchEventHandler _sessionSwitchEventHandler;
        private readonly SessionEndedEventHandler _sessionEndedEventHandler;
        private readonly EventHandler _eventsThreadShutdownEventHandler;


        /// <summary>
        /// Set after the first start failure, so ServiceNotStartedEvent is published at most once
        /// for the lifetime of this instance; it is never reset.
        /// </summary>
        private bool _serviceNotRunningDialogShown;
        /// <summary>
        /// A fresh GUID string for each start, passed to StartService on every retry and to
        /// StopService; it is null if no start happened in this process.
        /// </summary>
        private string _stopCode;
        /// <summary>
        /// Loop condition of EnsureServiceIsStillRunning; clearing it ends the loop at its next
        /// check, which can come up to 3 seconds later because of the sleep.
        /// </summary>
        private bool _shouldBeRunning;

        public AntiRansomwareWatcherControllerService(IEventAggregator eventAggregator)
        {
            AbstractApplication.Log.Info("AntiRansomwareWatcherControllerService started");

            _eventAggregator = eventAggregator;

            _sessionEndingEventHandler = SystemEventsOnSessionEnding;
            _sessionSwitchEventHandler = SystemEventsOnSessionSwitch;
            _sessionEndedEventHandler = SystemEventsOnSessionEnded;
            _eventsThreadShutdownEventHandler = SystemEvents_EventsThreadShutdown;

            // SystemEvents is static, so these subscriptions keep this instance reachable until
            // DetachWindowsEvents runs.
            SystemEvents.SessionEnding += _sessionEndingEventHandler;
            SystemEvents.SessionSwitch += _sessionSwitchEventHandler;
            SystemEvents.SessionEnded += _sessionEndedEventHandler;
            SystemEvents.EventsThreadShutdown += _eventsThreadShutdownEventHandler;
        }

        private void SystemEvents_EventsThreadShutdown(object sender, EventArgs e)
        {
            AbstractApplication.Log.Info("WindowsShutsDown - SystemEvents_EventsThreadShutdown");
            StopARWWatcherService();
        }

        private void SystemEventsOnSessionEnded(object sender, SessionEndedEventArgs e)
        {
            AbstractApplication.Log.Info("WindowsShutsDown - SystemEventsOnSessionEnded");
            StopARWWatcherService();
        }

        /// <summary>
        /// Only a log-off stops the service; locking, unlocking or switching user leaves it running.
        /// </summary>
        private void SystemEventsOnSessionSwitch(object sender, SessionSwitchEventArgs e)
        {
            if (e.Reason == SessionSwitchReason.SessionLogoff)
            {
                AbstractApplication.Log.Info("WindowsShutsDown - SystemEventsOnSessionSwitch");
                StopARWWatcherService();
            }
        }

        private void SystemEventsOnSessionEnding(object sender, SessionEndingEventArgs e)
        {
            AbstractApplication.Log.Info("WindowsShutsDown - SystemEventsOnSessionEnding");
            StopARWWatcherService();
        }

        private void DetachWindowsEvents()
        {
            SystemEvents.SessionEnding -= _sessionEndingEventHandler;
            SystemEvents.SessionSwitch -= _sessionSwitchEventHandler;
            SystemEvents.SessionEnded -= _sessionEndedEventHandler;
            SystemEvents.EventsThreadShutdown -= _eventsThreadShutdownEventHandler;
        }

        private void StartARWWatcherService()
        {
            // The stop code and the flag are set before the loop is launched, so its first
            // StartService call already sees both.
            _stopCode = Guid.NewGuid().ToString();
            _shouldBeRunning = true;
            ArwWatcherServiceController.InstallService();
            // Runs on a thread-pool thread; this method returns without waiting for the service to
            // start.
            Task.Run(EnsureServiceIsStillRunning);
        }

        public void StopARWWatcherService()
        {
            AbstractApplication.Log.Info("StopARWWatcherService");
            // Cleared first so the retry loop stops calling StartService.
            _shouldBeRunning = false;
            ArwWatcherServiceController.StopService(Process.GetCurrentProcess().Id.ToString(), _stopCode);
            ArwWatcherServiceController.UninstallService();
        }

        private void EnsureServiceIsStillRunning()
        {
            while (_shouldBeRunning)
            {
                try
                {
                    // Called on every pass, whether or not the service is already running, so a
                    // stopped service gets a new start request within about 3 seconds.
                    ArwWatcherServiceController.StartService(Process.GetCurrentProcess().Id.ToString(),
                        _stopCode,
                        ApplicationPathHelper.GetAbLauncherPath(AbstractApplication.AppInformation, true),
                        AbstractApplication.AppInformation.AppName);
                }
                catch (Exception e)
                {
                    AbstractApplication.Log.Error("Error while starting ARW Watcher service", e);
                    // The error is logged on every pass, but the user is notified only for the
                    // first failure.
                    if (!_serviceNotRunningDialogShown)
                    {
                        _eventAggregator.BeginPublishOnUIThread(new ServiceNotStartedEvent());
                        _serviceNotRunningDialogShown = true;
                    }
                }
                Thread.Sleep(3000);
            }
        }

        public void Initialise(bool isInSafeMode)
        {
            _eventAggregator.Subscribe(this);
            // In safe mode the service is neither started nor stopped; only the aggregator
            // subscription is made.
            if (!isInSafeMode)
            {
                if (App.Settings.WatcherActiv && !AbstractApplication.UninstallMode && !AbstractApplication.InstallMode)
                {
                    StartARWWatcherService();
                }
                else
                {
                    // Otherwise the service is stopped and uninstalled, even if it was never
                    // started in this process.
                    StopARWWatcherService();
                }
            }
        }

        public void Dispose()
        {
            // Does not stop the watcher service; it only unhooks the aggregator and the Windows
            // session events.
            _eventAggregator.Unsubscribe(this);
            DetachWindowsEvents();
        }

        public void Handle(StartAntiRansomwareWatcherEvent message)
        {
            StartARWWatcherService();
            // The setting is persisted so that Initialise starts the watcher again on the next
            // run.
            App.Settings.WatcherActiv = true;
            App.Settings.Save();
            _eventAggregator.PublishOnUIThread(new AntiRansomwareWatcherStateChangedEvent());
        }

        public void Handle(UninstallAntiRansomwareWatcherEvent message)
        {
            StopARWWatcherService();
            App.Settings.WatcherActiv = false;
            App.Settings.Save();
            _eventAggregator.PublishOnUIThread(new AntiRansomwareWatcherStateChangedEvent());
        }

        public void Handle(StopAntiRansomwareWatcherEvent message)
        {
            // Unlike the uninstall handler, this leaves WatcherActiv unchanged, so the next
            // Initialise starts the watcher again if the setting is on.
            StopARWWatcherService();
            _eventAggregator.PublishOnUIThread(new AntiRansomwareWatcherStateChangedEvent());
        }
    }
}
