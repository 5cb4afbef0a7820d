/*
 * Runs the main window. Its constructor receives every service and child view model, records
 * whether Windows was started in safe mode, sizes the window for that mode and then calls
 * Initialise. Initialise starts the services both modes share and then branches: safe mode starts
 * the help pages and the scan of changed files, while normal mode starts the monitoring views and
 * settings and a named-pipe listener that lets a client raise the window. Alarm and restore
 * events, and a BringToFront message on the pipe, all go through BringMainWindowToFront. Dispose
 * detaches the language handler, cancels the pipe listener and unsubscribes from the event
 * aggregator.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using AbCommons.ViewModels;
using AbLanguage.Model;
using AntiRansomware.ABCoreViewsNoMVVM;
using AntiRansomware.Events;
using AntiRansomware.Helper;
using AntiRansomware.Model;
using AntiRansomware.Properties;
using AntiRansomware.Provider;
using AntiRansomware.Service;
using AntiRansomware.Shared.WindowsRuntimeModelHelper;
using Caliburn.Micro;

namespace AntiRansomware.ViewModels
{
    public partial class MainViewModel : Screen,
                               IDisposable,
                               IHandle<StopTuturialEvent>,
                               IHandle<ShowAlarmEvent>,
                               IHandle<AbortAlarmEvent>,
                               IHandle<RestoreMainViewEvent>,
                               IHandle<WhitelistNotificationShownEvent>
    {
        private readonly PauseTimerService _pauseTimerService;
        private readonly MonitoredDirectoryService _monitoredDirectoryService;
        private readonly FolderListViewModel _folderListViewModel;
        private readonly PauseViewModel _pauseViewModel;
        private readonly ViewSwitchViewModel _viewSwitchViewModel;
        private readonly ScanningViewModel _scanningViewModel;
        private readonly AlarmService _alarmService;
        private readonly WindowsRuntimeModeService _windowsRuntimeModeService;
        private readonly FileSystemScanService _fileSystemScanService;
        private readonly AntiRansomwareWatcherControllerService _antiRansomwareWatcherControllerService;
        private readonly ARWNotificationService _aRWNotificationService;
        private SafemodeViewModel _safeModeViewModel;
        private NormalModeViewModel _normalModeViewModel;
        private ExplanationViewModel _explanationViewModel;
        private readonly IEventAggregator _eventAggregator;
        private bool _isInSafeMode;
        private bool _tutorialActive;
        private AlarmViewModel _alarmViewModel;
        private readonly RestartTimerService _restartTimerService;
        private readonly WhySafeModeViewModel _whySafeModeViewModel;
        private readonly WhatCanIDoViewModel _whatCanIDoViewModel;
        private readonly UseYoureVirusScannerViewModel _useYoureVirusScannerViewModel;
        private readonly SafeYourDataViewModel _safeYourDataViewModel;
        private readonly IdentifyRansomwareViewModel _identifyRansomwareViewModel;
        private readonly ChangedFilesViewModel _changedFilesViewModel;
        private readonly WhitelistProcessListViewModel _whitelistProcessListViewModel;
        private readonly WhiteListService _whiteListService;
        private readonly ProgramSettingsViewModel _programSettingsViewModel;
        private readonly MessagingSettingsViewModel _messagingSettingsViewModel;
        private readonly SettingsViewModel _settingsViewModel;
        private readonly SettingsSwitchViewModel _settingsSwitchViewModel;
        private readonly IWindowManager _windowManager;
        private readonly ResetAppSettingsService _resetAppSettingsService;
        private readonly ChangedFileOpenService _changedFileOpenService;
        private readonly StartWithWindowsService _startWithWindowsService;
        private readonly ShowAbCoreDialogService _showAbCoreDialogService;
        private readonly ObbebexWhitelistProvider _obbebexWhitelistProvider;
        private readonly PipeWatchService _pipeWatchService;
        private bool _showAlarmView;
        private bool _showSellingView;
        private WindowState _windowState;
        private bool _isTopMost;
        public double _mainHeight;
        public double _mainWidth;
        /// <summary>
        /// Dispatcher of the thread that ran the constructor; BringMainWindowToFront uses it to
        /// show the window when the call comes from the pipe listener's thread.
        /// </summary>
        private readonly Dispatcher _dispatcher;
        private ImageSource _mainWindowIcon;
        private string _mainWindowTitle;
        /// <summary>
        /// Stays null in safe mode, because only InitialiseNormalMode starts the listener.
        /// </summary>
        private Task _pipeServer;
        /// <summary>
        /// Shared by the listener loop and Dispose: cancelling it both ends the while loop and
        /// aborts a pending wait for a client.
        /// </summary>
        private readonly CancellationTokenSource _pipeServerCancellation = new CancellationTokenSource();

        public MainViewModel(MonitoredDirectoryService monitoredDirectoryService,
                             AlarmService alarmService,
                             WindowsRuntimeModeService windowsRuntimeModeService,
                             FileSystemScanService fileSystemScanService,
                             AntiRansomwareWatcherControllerService antiRansomwareWatcherControllerService,
                             ARWNotificationService aRWNotificationService,
                             FolderListViewModel folderListViewModel,
                             PauseViewModel pauseViewModel,
                             PauseTimerService pauseTimerService,
                             ViewSwitchViewModel viewSwitchViewModel,
                             ScanningViewModel scanningViewModel,
                             NormalModeViewModel normalModeViewModel,
                             SafemodeViewModel safemodeViewModel,
                             ExplanationViewModel explanationViewModel,
                             IEventAggregator eventAggregator,
                             AlarmViewModel alarmViewModel,
                             RestartTimerService restartTimerService,
                             WhySafeModeViewModel whySafeModeViewModel,
                             WhatCanIDoViewModel whatCanIDoViewModel,
                             UseYoureVirusScannerViewModel useYoureVirusScannerViewModel,
                             SafeYourDataViewModel safeYourDataViewModel,
                             IdentifyRansomwareViewModel identifyRansomwareViewModel,
                             ChangedFilesViewModel changedFilesViewModel,
                             WhitelistProcessListViewModel whitelistProcessListViewModel,
                             WhiteListService whiteListService,
                             ProgramSettingsViewModel programSettingsViewModel,
                             MessagingSettingsViewModel messagingSettingsViewModel,
                             SettingsViewModel settingsViewModel,
                             SettingsSwitchViewModel settingsSwitchViewModel,
                             IWindowManager windowManager,
                             ResetAppSettingsService resetAppSettingsService,
                             ChangedFileOpenService changedFileOpenService,
                             StartWithWindowsService startWithWindowsService,
                             ShowAbCoreDialogService showAbCoreDialogService,
                             ObbebexWhitelistProvider obbebexWhitelistProvider,
                             PipeWatchService pipeWatchService)
        {
            _dispatcher = Dispatcher.CurrentDispatcher;
            // Must be set before MainViewSizeSwitch and Initialise, because both branch on it;
            // nothing here changes it later.
            IsInSafeMode = WindowsStartMode.IsInWindowsSafeMode;
            MainViewSizeSwitch();
            _viewSwitchViewModel = viewSwitchViewModel;
            _scanningViewModel = scanningViewModel;
            _normalModeViewModel = normalModeViewModel;
            _safeModeViewModel = safemodeViewModel;
            _explanationViewModel = explanationViewModel;
            _eventAggregator = eventAggregator;
            _alarmViewModel = alarmViewModel;
            _restartTimerService = restartTimerService;
            _whySafeModeViewModel = whySafeModeViewModel;
            _whatCanIDoViewModel = whatCanIDoViewModel;
            _useYoureVirusScannerViewModel = useYoureVirusScannerViewModel;
            _safeYourDataViewModel = safeYourDataViewModel;
            _identifyRansomwareViewModel = identifyRansomwareViewModel;
            _changedFilesViewModel = changedFilesViewModel;
            _whitelistProcessListViewModel = whitelistProcessListViewModel;
            _whiteListService = whiteListService;
            _programSettingsViewModel = programSettingsViewModel;
            _messagingSettingsViewModel = messagingSettingsViewModel;
            _settingsViewModel = settingsViewModel;
            _settingsSwitchViewModel = settingsSwitchViewModel;
            _windowManager = windowManager;
            _resetAppSettingsService = resetAppSettingsService;
            _changedFileOpenService = changedFileOpenService;
            _startWithWindowsService = startWithWindowsService;
            _showAbCoreDialogService = showAbCoreDialogService;
            _obbebexWhitelistProvider = obbebexWhitelistProvider;
            _pipeWatchService = pipeWatchService;

            _folderListViewModel = folderListViewModel;
            _pauseViewModel = pauseViewModel;
            _pauseTimerService = pauseTimerService;
            _monitoredDirectoryService = monitoredDirectoryService;
            _alarmService = alarmService;
            _windowsRuntimeModeService = windowsRuntimeModeService;
            _fileSystemScanService = fileSystemScanService;
            _antiRansomwareWatcherControllerService = antiRansomwareWatcherControllerService;
            _aRWNotificationService = aRWNotificationService;

            // Runs last because Initialise uses most of the fields assigned above.
            Initialise();
        }

        public double MainHeight
        {
            get
            {
                return _mainHeight;
            }
            set
            {
                _mainHeight = value;
                NotifyOfPropertyChange("MainHeight");
            }
        }

        public double MainWidth
        {
            get
            {
                return _mainWidth;
            }
            set
            {
                _mainWidth = value;
                NotifyOfPropertyChange("MainWidth");
            }
        }

        public bool IsInSafeMode
        {
            get
            {
                return _isInSafeMode;
            }
            set
            {
                _isInSafeMode = value;
                NotifyOfPropertyChange("IsInSafeMode");
            }
        }

        public bool ShowAlarmView
        {
            get
            {
                return _showAlarmView;
            }
            set
            {
                _showAlarmView = value;
                NotifyOfPropertyChange("ShowAlarmView");
            }
        }

        public NormalModeViewModel NormalModeView
        {
            get
            {
                return _normalModeViewModel;
            }
            set
            {
                _normalModeViewModel = value;
                NotifyOfPropertyChange("NormalModeView");
            }
        }

        public SafemodeViewModel SafeModeView
        {
            get 
            {
                return _safeModeViewModel;
            }
            set
            {
                _safeModeViewModel = value;
                NotifyOfPropertyChange("SafeModeView");
            }
        }

        public AlarmViewModel AlarmView
        {
            get
            {
                return _alarmViewModel;
            }
            set
            {
                _alarmViewModel = value;
                NotifyOfPropertyChange("AlarmView");
            }
        }

        public ExplanationViewModel TuturialView
        {
            get
            {
                return _explanationViewModel;
            }
            set
            {
                _explanationViewModel = value;
                NotifyOfPropertyChange("TuturialView");
            }
        }

        public bool ShowSellingView
        {
            get
            {
                return _showSellingView;
            }
            set
            {
                _showSellingView = value;
                NotifyOfPropertyChange("ShowSellingView");
            }
        }

        public ImageSource MainWindowIcon
        {
            get
            {
                return _mainWindowIcon;
            }
            set
            {
                _mainWindowIcon = value;
                NotifyOfPropertyChange("MainWindowIcon");
            }
        }

        public string MainWindowTitle
        {
            get
            {
                return _mainWindowTitle;
            }
            set
            {
                _mainWindowTitle = value;
                NotifyOfPropertyChange("MainWindowTitle");
            }
        }

        /// <summary>
        /// Always false in safe mode. _tutorialActive is only set in InitialiseNormalMode, so
        /// StopTuturialEvent has to raise this computed property's notification itself.
        /// </summary>
        public bool ShowTuturial
        {
            get
            {
                return !IsInSafeMode && _tutorialActive;
            }
        }

        /// <summary>
        /// The order matters: first the language handler and the window title and icon, then the
        /// subscription, then the services shared by both modes, and only then the mode-specific
        /// setup.
        /// </summary>
        private void Initialise()
        {
            AbDefault.AbstractApplication.Language.LanguageChanged += Language_LanguageChanged;

            WindowsGroupePolicyProxy.Initialise();
            // When this feature flag is set, the window shows neither a title nor an icon;
            // otherwise it shows the application name and the embedded icon.
            var features = (ARFeatures)AbDefault.AbstractApplication.AppInformation.Features;
            if (features.LanvenexLogo)
            {
                MainWindowTitle = string.Empty;
                MainWindowIcon = null;
            }
            else
            {
                MainWindowTitle = AbDefault.AbstractApplication.AppInformation.AppName;
                MainWindowIcon = Resources.icon.ToImageSource();
            }

            // Subscribing before the services start means this screen already receives any
            // ShowAlarmEvent or RestoreMainViewEvent that is published while they initialise.
            _eventAggregator.Subscribe(this);

            // The alarm overlay starts hidden and is shown only when a ShowAlarmEvent arrives.
            ShowAlarmView = false;
            ShowSellingView = false;

            // These services run in both modes, and the watcher controller and the notification
            // service are told which mode applies. The log lines around the controller's start
            // record in the log how long it takes and whether it finishes.
            _windowsRuntimeModeService.Initialise();
            AbDefault.AbstractApplication.Log.Info("_antiRansomwareWatcherControllerService.Initialise start");
            _antiRansomwareWatcherControllerService.Initialise(IsInSafeMode);
            AbDefault.AbstractApplication.Log.Info("_antiRansomwareWatcherControllerService.Initialise done");
            _pauseTimerService.Initialise();
            _aRWNotificationService.Initialise(IsInSafeMode);
            _alarmViewModel.Initialise();
            _whiteListService.Initialise();
            _startWithWindowsService.Initialise();
            _showAbCoreDialogService.Initialise();

            AbDefault.AbstractApplication.Log.Info("MainView Initialise");

            if (IsInSafeMode)
            {
                InitialiseSafeMode();
            }
            else
            {
                InitialiseNormalMode();
            }
        }

        /// <summary>
        /// Forwards every key press to the event aggregator, so any subscriber can react to keys
        /// without a reference to this window.
        /// </summary>
        public void OnKeyDown(KeyEventArgs eventargs)
        {
            _eventAggregator.PublishOnUIThread(new KeyPressEvent(eventargs.Key));
        }

        private void InitialiseNormalMode()
        {
            // The tutorial is shown until the settings record that the explanation has been seen.
            _tutorialActive = !App.Settings.ExplantionSeen;
            
            _folderListViewModel.Initialise();
            _monitoredDirectoryService.Initialise(IsInSafeMode);

            _alarmService.Initialise();
            _pauseViewModel.Initialise();
            _viewSwitchViewModel.Initialise();
            _scanningViewModel.Initialise();
            _normalModeViewModel.Initialise();
            _explanationViewModel.Initialise(true);
            _programSettingsViewModel.Initialise();
            _messagingSettingsViewModel.Initialise();
            _settingsSwitchViewModel.Initialise();
            _settingsViewModel.Initialise();
            _resetAppSettingsService.Initialise();
            _changedFileOpenService.Initialise();
            _obbebexWhitelistProvider.Initialise();
            _whitelistProcessListViewModel.Initialise();
            _restartTimerService.Initialise();
            _pipeWatchService.Initialise();
            StartPipeServer();

            // Published last, after all the normal-mode view models above have been initialised,
            // so those that subscribe during Initialise receive it.
            _eventAggregator.PublishOnUIThread(new ShowHintEvent());
        }

        /// <summary>
        /// Safe mode starts the help pages and the changed-files scan, and reverts the safe-mode
        /// boot without a reboot, so the next start is a normal one.
        /// </summary>
        private void InitialiseSafeMode()
        {
            _fileSystemScanService.Initialise();
            _safeModeViewModel.Initialise();
            _whySafeModeViewModel.Initialise();
            _whatCanIDoViewModel.Initialise();
            _useYoureVirusScannerViewModel.Initialise();
            _safeYourDataViewModel.Initialise();
            _identifyRansomwareViewModel.Initialise();
            _changedFilesViewModel.Initialise();
            _changedFileOpenService.Initialise();

            // The log's Debug method is passed in as the message callback.
            WindowsRuntimeModeProxy.ReverseAllChangesToDefault(AbDefault.AbstractApplication.Log.Debug, false);
        }

        /// <summary>
        /// Turns the application's language callback into an AppLanguageChangedEvent on the UI
        /// thread; FolderViewModel handles that event by re-reading its localised names.
        /// </summary>
        private void Language_LanguageChanged(LanguageMeta newLanguage)
        {
            _eventAggregator.PublishOnUIThread(new AppLanguageChangedEvent());
        }

        public void Dispose()
        {
            // The application's language object keeps this handler, and with it this view model,
            // reachable until the handler is removed.
            AbDefault.AbstractApplication.Language.LanguageChanged -= Language_LanguageChanged;
            // _pipeServer is only set in normal mode; the cancellation ends its loop, and a Task
            // that is still running cannot be disposed.
            _pipeServerCancellation.Cancel();
            if (_pipeServer?.IsCompleted == true)
            {
                _pipeServer.Dispose();
            }
            _eventAggregator.Unsubscribe(this);
        }

        public void Handle(StopTuturialEvent message)
        {
            _tutorialActive = false;
            NotifyOfPropertyChange("ShowTuturial");
        }

        /// <summary>
        /// Shows the alarm overlay and raises the window, reopening it first if the screen is not
        /// active.
        /// </summary>
        public void Handle(ShowAlarmEvent message)
        {
            ShowAlarmView = true;
            BringMainWindowToFront();
        }

        /// <summary>
        /// Only hides the overlay and leaves the window where it is.
        /// </summary>
        public void Handle(AbortAlarmEvent message)
        {
            ShowAlarmView = false;
        }

        /// <summary>
        /// The window's lifecycle events are passed on to the App object; these proxies expect
        /// Application.Current to be the App class.
        /// </summary>
        public void MainViewClosingProxy(object sender, CancelEventArgs e)
        {
            var app = Application.Current as App;
            app.MainViewClosingProxy(sender, e);
        }

        /// <summary>
        /// After the App's handler has run, the view takes keyboard focus, so key presses start at
        /// this view.
        /// </summary>
        public void MainViewLoadedProxy(object sender, RoutedEventArgs e)
        {
            var app = Application.Current as App;
            app.MainViewLoadedProxy(sender, e);
            ((UIElement)GetView()).Focus();
        }

        public void MainViewRenderedProxy(object sender, EventArgs e)
        {
            var app = Application.Current as App;
            app.MainViewRenderedProxy(sender, e);
        }

        public void OnClose(object args)
        {
        }

        /// <summary>
        /// Changing it notifies the view; BringMainWindowToFront sets it to Normal to restore a
        /// minimised window.
        /// </summary>
        public WindowState WindowState
        {
            get
            {
                return _windowState;
            }
            set
            {
                _windowState = value;
                NotifyOfPropertyChange("WindowState");
            }
        }

        /// <summary>
        /// Only ever set to true and straight back to false, by BringMainWindowToFront.
        /// </summary>
        public bool IsTopMost
        {
            get
            {
                return _isTopMost;
            }
            set
            {
                _isTopMost = value;
                NotifyOfPropertyChange("IsTopMost");
            }
        }

        /// <summary>
        /// Safe mode gets a smaller window, 700 by 500, than normal mode's 985 by 674. The values
        /// go through the notifying setters of MainWidth and MainHeight.
        /// </summary>
        private void MainViewSizeSwitch()
        {
            if (IsInSafeMode)
            {
                MainHeight = 500;
                MainWidth = 700;
            }
            else
            {
                MainHeight = 674;
                MainWidth = 985;
            }
        }

        public void Handle(RestoreMainViewEvent message)
        {
            BringMainWindowToFront();
        }

        /// <summary>
        /// Can be called from the pipe listener's thread. If the screen is not active, for example
        /// when its window has been closed, the window manager shows it again, marshalled through
        /// the captured dispatcher and waited for with Invoke. Otherwise a minimised window is
        /// restored. Switching IsTopMost on and straight off brings the window above the others
        /// without leaving it permanently on top.
        /// </summary>
        private void BringMainWindowToFront()
        {
            if (!IsActive)
            {
                _dispatcher.Invoke(() => _windowManager.ShowWindow(this));
            }
            else if (WindowState == WindowState.Minimized)
            {
                WindowState = WindowState.Normal;
            }

            IsTopMost = true;
            IsTopMost = false;
        }

        /// <summary>
        /// BeginPublishOnUIThread queues the event instead of delivering it during activation, so
        /// its handlers run after Caliburn has finished activating or deactivating this screen.
        /// </summary>
        protected override void OnActivate()
        {
            _eventAggregator.BeginPublishOnUIThread(new MainWindowActivationChangedEvent(true));
            base.OnActivate();
        }

        protected override void OnDeactivate(bool close)
        {
            _eventAggregator.BeginPublishOnUIThread(new MainWindowActivationChangedEvent(false));
            base.OnDeactivate(close);
        }

        /// <summary>
        /// Gives keyboard focus back to the main view after a whitelist notification has been
        /// shown. GetView returns null while no view is attached, and the null check covers that
        /// case.
        /// </summary>
        public void Handle(WhitelistNotificationShownEvent message)
        {
            (GetView() as UIElement)?.Focus();
        }

        /// <summary>
        /// Serves one client at a time on the pipe "ARPipe". Each connection carries a single line:
        /// "BringToFront" raises the window, while any other text is ignored, as is a client that
        /// closes without writing, since ReadLine then returns null. Disposing the reader closes
        /// the pipe, and the loop creates a fresh one for the next client.
        /// </summary>
        private void StartPipeServer()
        {
            _pipeServer = Task.Factory.StartNew(() =>
            {
                // Checked only between connections; a cancel that arrives while waiting for a
                // client makes Wait throw, and that also ends the task.
                while (!_pipeServerCancellation.IsCancellationRequested)
                {
                    // With one allowed instance, no other server on the name "ARPipe" can be
                    // created while this one exists. PipeOptions.Asynchronous is set for the
                    // cancellable WaitForConnectionAsync used below.
                    using (var pipe = new NamedPipeServerStream("ARPipe", PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous))
                    {
                        // Blocks this worker thread until a client connects or Dispose cancels;
                        // LongRunning is not set, so it holds a thread-pool thread for the whole run.
                        pipe.WaitForConnectionAsync(_pipeServerCancellation.Token).Wait();

                        using (StreamReader reader = new StreamReader(pipe))
                        {
                            var message = reader.ReadLine();
                            if (message == "BringToFront")
                            {
                                // Runs on the listener's thread, not on the UI thread.
                                BringMainWindowToFront();
                            }
                        }
                    }
                }
            });
        }
    }
}
