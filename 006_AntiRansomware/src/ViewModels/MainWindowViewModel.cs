/*
 * Backs the main window by holding the bound size, title, icon, state and the flags that choose
 * between the alarm, tutorial and main views, and by turning hub messages into changes of those
 * flags. The constructor only sets the size. Initialize must be called afterwards to hook language
 * changes, set the title and icon, pick the starting view and, outside safe mode, start a
 * named-pipe listener that lets another process bring the window to front. Dispose undoes the hook
 * and cancels the listener.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using AbCommons.Models;
using AbLanguage.Interface;
using AbLog.Commons.Interfaces;
using AbNotification.Interface;
using AntiRansomware.Events;
using AntiRansomware.Helper;
using AntiRansomware.Interfaces;
using AntiRansomware.Model;
using AntiRansomware.Properties;
using AntiRansomware.Service;
using AntiRansomware.Shared.WindowsRuntimeModelHelper;
using AntiRansomware.View.Views.Notifications;
using AntiRansomware.ViewModels.Notifications;
using Easy.MessageHub;
using Application = System.Windows.Application;
using Point = System.Windows.Point;
using Size = System.Windows.Size;


namespace AntiRansomware.ViewModels
{
    public class MainWindowViewModel : AntiRansomwareBaseViewModel, IDisposable, IInitialize
    {
        private readonly ILanguage _language;
        private readonly Dispatcher _dispatcher;
        private readonly AppInformation _appInformation;

        private bool _hasOpenDialogs;

        public bool HasOpenDialogs
        {
            get => _hasOpenDialogs;
            set => SetProperty(ref _hasOpenDialogs, value, nameof(HasOpenDialogs));
        }

        private bool _isTopMost;

        public bool IsTopMost
        {
            get => _isTopMost;
            set => SetProperty(ref _isTopMost, value, nameof(IsTopMost));
        }


        public double _mainHeight;

        public double MainHeight
        {
            get => _mainHeight;
            set => SetProperty(ref _mainHeight, value, nameof(MainHeight));
        }

        public double _mainWidth;

        public double MainWidth
        {
            get => _mainWidth;
            set => SetProperty(ref _mainWidth, value, nameof(MainWidth));
        }

        private ImageSource _mainWindowIcon;
        

        public ImageSource MainWindowIcon
        {
            get => _mainWindowIcon;
            set => SetProperty(ref _mainWindowIcon, value, nameof(MainWindowIcon));
        }


        private string _mainWindowTitle;

        public string MainWindowTitle
        {
            get => _mainWindowTitle;
            set => SetProperty(ref _mainWindowTitle, value, nameof(MainWindowTitle));
        }

        /// <summary>
        /// Task of the pipe listener loop; it stays null unless Initialize ran outside safe mode,
        /// which Dispose allows for with ?.
        /// </summary>
        private Task _pipeServer;
        /// <summary>
        /// Cancelled only by Dispose; both the loop test and the connection wait read it.
        /// </summary>
        private readonly CancellationTokenSource _pipeServerCancellation = new CancellationTokenSource();

        /// <summary>
        /// The three Show flags are set by Initialize and the handlers below, and each handler sets
        /// only the flags it names, so the others keep their values.
        /// </summary>
        private bool _showAlarmView;

        public bool ShowAlarmView
        {
            get => _showAlarmView;
            set => SetProperty(ref _showAlarmView, value, nameof(ShowAlarmView));
        }

        private bool _showMainView;

        public bool ShowMainView
        {
            get => _showMainView;
            set => SetProperty(ref _showMainView, value, nameof(ShowMainView));
        }

        private bool _showTutorial;

        public bool ShowTutorialView
        {
            get => _showTutorial;
            set => SetProperty(ref _showTutorial, value, nameof(ShowTutorialView));
        }

        private WindowState _windowState;

        public WindowState WindowState
        {
            get => _windowState;
            set => SetProperty(ref _windowState, value, nameof(WindowState));
        }

        /// <summary>
        /// The size is chosen here from App.IsSafeMode; everything else waits for Initialize.
        /// </summary>
        public MainWindowViewModel(
            IAbLog log, 
            IMessageHub messageHub,
            ILanguage language,
            Dispatcher dispatcher,
            AppInformation appInformation) : base(log, messageHub)
        {
            _language = language;
            _dispatcher = dispatcher;
            _appInformation = appInformation;
            MainWindowSizeSwitch();
        }

        /// <summary>
        /// Invoke runs the publish on the dispatcher's thread and blocks the caller until it
        /// returns; every publish in this class uses this pattern.
        /// </summary>
        public void OnActivate()
        {
            _dispatcher.Invoke(() =>
                _messageHub.Publish(new MainWindowActivationChangedEvent(true)));
        }

        public void OnDeactivate()
        {
            _dispatcher.Invoke(() =>
                _messageHub.Publish(new MainWindowActivationChangedEvent(false)));
        }

        /// <summary>
        /// Only the Key is passed on; eventargs itself is not published.
        /// </summary>
        public void OnKeyDown(KeyEventArgs eventargs)
        {
            _dispatcher.Invoke(() =>
                _messageHub.Publish(new KeyPressEvent(eventargs.Key)));
        }

        /// <summary>
        /// Unhooks the language handler that Initialize added and ends the pipe listener; a Task
        /// that is still running cannot be disposed.
        /// </summary>
        public void Dispose()
        {
            // Unhooking first stops further AppLanguageChangedEvent publishes, and cancelling then
            // ends the listener loop at its next test or during a pending wait.
            _language.LanguageChanged -= LanguageChanged;
            _pipeServerCancellation.Cancel();
            if (_pipeServer?.IsCompleted == true)
            {
                _pipeServer.Dispose();
            }
        }

        protected override void SubscribeToMessages()
        {
            _messageHub.Subscribe<StopTutorialEvent>(StopTutorialEvent);
            _messageHub.Subscribe<ShowAlarmEvent>(ShowAlarmEvent);
            _messageHub.Subscribe<AbortAlarmEvent>(AbortAlarmEvent);
            _messageHub.Subscribe<RestoreMainViewEvent>(RestoreMainViewEvent);
            _messageHub.Subscribe<WhitelistNotificationShownEvent>(WhitelistNotificationShownEvent);
        }

        public void Initialize()
        {
            _language.LanguageChanged += LanguageChanged;
            WindowsGroupPolicyProxy.Initialize();
            
            // The cast through object compiles whatever Features is declared as, but at run time
            // it only works if the object is an ARFeatures, and otherwise it throws
            // InvalidCastException. LanvenexLogo wins over the Trial check.
            if (((ARFeatures)(object)_appInformation.Features).LanvenexLogo)
            {
                MainWindowTitle = string.Empty;
                MainWindowIcon = null;
            }
            else if (_appInformation.Purpose == Purpose.Trial)
            {
                // Trial builds show the app name, a space and Year; other builds show only the app
                // name.
                MainWindowTitle = $"{_appInformation.AppName} {_appInformation.Year}";
                MainWindowIcon = Resources.icon.ToImageSource();
            }
            else
            {
                MainWindowTitle = _appInformation.AppName;
                MainWindowIcon = Properties.Resources.icon.ToImageSource();
            }

            // All three views are hidden first, so safe mode, which sets none of them again,
            // starts with every one hidden.
            ShowAlarmView = false;
            ShowTutorialView = false;
            ShowMainView = false;

            _log?.Info("MainView initialized");

            if (App.IsSafeMode)
            {
                // Debug logging is passed as the callback only when a log exists; safe mode also
                // skips the tutorial check, the pipe listener and the hint.
                WindowsRuntimeModeProxy.ReverseAllChangesToDefault(
                    _log != null ? (Action<string>)_log.Debug : null,
                    false);
            }
            else
            { 
                // ExplantionSeen false shows the tutorial and hides the main view, and true does
                // the opposite, so exactly one of the two is shown.
                ShowTutorialView = !App.Settings.ExplantionSeen;
                ShowMainView = !ShowTutorialView;
                StartPipeServer();
                _dispatcher.Invoke(() =>
                    _messageHub.Publish(new ShowHintEvent()));
            }
        }

        /// <summary>
        /// newLanguage is not forwarded; subscribers get only the signal and must read the current
        /// language themselves.
        /// </summary>
        private void LanguageChanged(AbLanguage.Model.LanguageMeta newLanguage)
        {
            _dispatcher.Invoke(() =>
                _messageHub.Publish(new AppLanguageChangedEvent()));
        }

        private void StopTutorialEvent(StopTutorialEvent message)
        {
            ShowTutorialView = false;
            ShowMainView = true;
        }

        /// <summary>
        /// The alarm hides both other views and raises the window.
        /// </summary>
        private void ShowAlarmEvent(ShowAlarmEvent message)
        {
            ShowMainView = false;
            ShowTutorialView = false;
            ShowAlarmView = true;
            ((App)Application.Current).BringMainWindowToFront();
        }

        /// <summary>
        /// Aborting always returns to the main view, even if the tutorial was showing before the
        /// alarm.
        /// </summary>
        private void AbortAlarmEvent(AbortAlarmEvent message)
        {
            ShowAlarmView = false;
            ShowMainView = true;
        }

        /// <summary>
        /// Safe mode uses a 700 by 500 window, normal mode 900 by 674 (width by height).
        /// </summary>
        private void MainWindowSizeSwitch()
        {
            if (App.IsSafeMode)
            {
                MainHeight = 500;
                MainWidth = 700;
            }
            else
            {
                MainHeight = 674;
                MainWidth = 900;
            }
        }

        private void RestoreMainViewEvent(RestoreMainViewEvent message)
        {
            ((App)Application.Current).BringMainWindowToFront();
        }

        private void WhitelistNotificationShownEvent(WhitelistNotificationShownEvent message)
        {
            Application.Current.MainWindow?.Focus();
        }

        private void StartPipeServer()
        {
            // StartNew runs the loop on a pool thread, and Wait blocks that thread until a client
            // connects; if Dispose cancels during the wait, Wait throws and both the loop and the
            // task end there.
            _pipeServer = Task.Factory.StartNew(() =>
            {
                while (!_pipeServerCancellation.IsCancellationRequested)
                {
                    // The pipe is disposed before the next pass creates a new one, so only one
                    // client is served at a time. Dispose cancels the wait for a client.
                    using (var pipeServer = new NamedPipeServerStream("ARPipe", PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous))
                    {
                        pipeServer.WaitForConnectionAsync(_pipeServerCancellation.Token).Wait();
                        using (var reader = new StreamReader(pipeServer))
                        {
                            // Only the first line is read and compared exactly, case included; any
                            // other text, or null when a client closes without writing, is ignored
                            // and the loop serves the next client.
                            var message = reader.ReadLine();
                                        
                            if (message == "BringToFront")
                            {
                                // BringMainWindowToFront touches the WPF window, so it must run on
                                // the dispatcher's thread, not the pool thread.
                                _dispatcher.Invoke(() =>
                                {
                                    ((App)Application.Current).BringMainWindowToFront();
                                });
                            }
                        }
                    }
                }
            });
        }
    }
}
