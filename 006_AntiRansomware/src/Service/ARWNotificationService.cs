/*
 * Shows the tray icon with its context menu and timed popups, and keeps both in step with events
 * from the Caliburn event aggregator. Initialise must run before events arrive, because it builds
 * the menu items that the handlers and LanguageChanged read. The pause, continue and
 * pause-until-restart handlers set _inPauseMode and call ToggleVisibility, so Break and Continue
 * are never visible at the same time. Menu clicks change no state here. They only publish events,
 * and other services turn those into the events this class handles.
 */
using AbDefault;
using AntiRansomware.ABCoreViewsNoMVVM;
using AntiRansomware.Events;
using Caliburn.Micro;
using Hardcodet.Wpf.TaskbarNotification;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace AntiRansomware.Service
{
    /// <summary>
    /// Subscribes to the aggregator only from Initialise and unsubscribes in Dispose, so no Handle
    /// method runs before Initialise.
    /// </summary>
    public class ARWNotificationService : IHandle<ContinueWatchEvent>, IHandle<PauseWatchEvent>, IHandle<PauseUntilRestartEvent>,
        IHandle<ObbebexWhitelistRefreshedEvent>, IHandle<MainWindowActivationChangedEvent>, IHandle<ServiceNotStartedEvent>, IHandle<ShowHintEvent>, IDisposable
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly PauseTimerService _pauseTimerService;
        private readonly AbNotification.NotificationManager _notificationManager;
        private readonly AbLanguage.Language _language;

        /// <summary>
        /// Every popup this class adds stays for 10 000 ms, which is ten seconds.
        /// </summary>
        private const int VISIBILITY_DURATION_MILLISECONDS = 10000;
        private bool _isInSafeMode;
        private bool _isMainViewActive;
        private bool _inPauseMode;
        private MenuItem _contextItemBreak;
        private MenuItem _contextItemContinue;
        private MenuItem _contextItemQuit;
        private MenuItem _contextItemResume;
        /// <summary>
        /// The TimeSpan(days, hours, minutes, seconds) constructor makes this three days, the
        /// shortest gap between two hint popups.
        /// </summary>
        private readonly TimeSpan HINT_TIMESPAN = new TimeSpan(3, 0, 0, 0);

        public ARWNotificationService(IEventAggregator eventAggregator, PauseTimerService pauseTimerService)
        {
            _eventAggregator = eventAggregator;
            _pauseTimerService = pauseTimerService;
            // The notification manager and language come from static application state when the
            // service is built, not from the constructor arguments.
            _notificationManager = AbstractApplication.NotificationManager;
            _language = AbstractApplication.Language;
        }

        public void Dispose()
        {
            _eventAggregator.Unsubscribe(this);
            _language.LanguageChanged -= LanguageChanged;
        }

        internal void Initialise(bool isInSafeMode)
        {
            _isInSafeMode = isInSafeMode;
            _eventAggregator.Subscribe(this);

            // Both flags are reset before the menu is built, because ShowNotificationIcon reads
            // them to set the first visibility: Break shown, Continue hidden, Resume shown.
            _inPauseMode = false;
            _isMainViewActive = false;

            // In safe mode the Break item is never created, so _contextItemBreak stays null and
            // the handlers leave it out.
            ShowNotificationIcon();
            // Hooked only after the menu exists, because LanguageChanged dereferences the
            // Continue, Quit and Resume items without a null check.
            _language.LanguageChanged += LanguageChanged;
        }

        private void LanguageChanged(AbLanguage.Model.LanguageMeta newLanguage)
        {
            _contextItemContinue.Header = _language.GetTranslation("AntiRansomware.ARWNotificationService.Continue");
            _contextItemQuit.Header = _language.GetTranslation("AntiRansomware.ARWNotificationService.Quit");
            _contextItemResume.Header = _language.GetTranslation("AntiRansomware.ARWNotificationService.Resume");

            if (_contextItemBreak == null)
            {
                return;
            }

            _contextItemBreak.Header = _language.GetTranslation("AntiRansomware.ARWNotificationService.Break");
            // The submenu is emptied and refilled rather than renamed, so it never holds
            // duplicates. Its headers must match the current display names, because
            // OnBreakGenericClick looks the pause time up by header text.
            _contextItemBreak.Items.Clear();
            foreach (var displayPauseTime in _pauseTimerService.PauseTimes.DisplayNames())
            {
                var innerItem = new MenuItem { Header = displayPauseTime };
                innerItem.Click += OnBreakGenericClick;
                _contextItemBreak.Items.Add(innerItem);
            }
        }

        private void ShowNotificationIcon()
        {
            var taskbarIcon = new TaskbarIcon();
            var contextMenu = new ContextMenu();

            if (!_isInSafeMode)
            {
                _contextItemBreak = new MenuItem();
                _contextItemBreak.Header = _language.GetTranslation("AntiRansomware.ARWNotificationService.Break");
                _contextItemBreak.Visibility = _inPauseMode ? Visibility.Collapsed : Visibility.Visible;

                foreach (var displayPauseTime in _pauseTimerService.PauseTimes.DisplayNames())
                {
                    var innerItem = new MenuItem { Header = displayPauseTime };
                    innerItem.Click += OnBreakGenericClick;
                    _contextItemBreak.Items.Add(innerItem);
                }

                contextMenu.Items.Add(_contextItemBreak);
            }

            _contextItemContinue = new MenuItem();
            _contextItemContinue.Header = _language.GetTranslation("AntiRansomware.ARWNotificationService.Continue");
            _contextItemContinue.Visibility = _inPauseMode ? Visibility.Visible : Visibility.Collapsed;
            _contextItemContinue.Click += OnContinueClick;
            contextMenu.Items.Add(_contextItemContinue);

            _contextItemResume = new MenuItem();
            _contextItemResume.Header = _language.GetTranslation("AntiRansomware.ARWNotificationService.Resume");
            _contextItemResume.Click += OnResumeClick;
            _contextItemResume.Visibility = _isMainViewActive ? Visibility.Collapsed : Visibility.Visible;
            contextMenu.Items.Add(_contextItemResume);

            _contextItemQuit = new MenuItem();
            _contextItemQuit.Header = _language.GetTranslation("AntiRansomware.ARWNotificationService.Quit");
            _contextItemQuit.Click += OnQuitClick;
            contextMenu.Items.Add(_contextItemQuit);

            // A double-click on the icon does the same as the Resume item and publishes
            // RestoreMainViewEvent.
            taskbarIcon.DoubleClickCommand = new RestoreApplicationWindowCommand(_eventAggregator);
            taskbarIcon.Icon = Properties.Resources.logo;
            taskbarIcon.ToolTipText = AbstractApplication.AppInformation.AppName;
            taskbarIcon.ContextMenu = contextMenu;
        }

        /// <summary>
        /// The clicked header is turned back into a pause time, so the header "10 min" yields the
        /// 10-minute entry. A sender that is not a MenuItem falls back to the first pause time.
        /// </summary>
        private void OnBreakGenericClick(object sender, RoutedEventArgs e)
        {
            if (sender is MenuItem item)
            {
                _eventAggregator.PublishOnUIThread(new PauseWatchEvent(_pauseTimerService.PauseTimes.GetDisplayedPauseTime(item.Header.ToString())));
            }
            else
            {
                _eventAggregator.PublishOnUIThread(new PauseWatchEvent(_pauseTimerService.PauseTimes.FirstPauseTime));
            }
        }

        private void OnContinueClick(object sender, RoutedEventArgs e)
        {
            // Leaves the menu alone. PauseTimerService answers this event with ContinueWatchEvent,
            // and Handle(ContinueWatchEvent) below then updates the menu and shows the popup.
            _eventAggregator.PublishOnUIThread(new StopPauseTimerEvent());
        }

        private void OnQuitClick(object sender, RoutedEventArgs e)
        {
            // The stop event is published before Shutdown is requested.
            _eventAggregator.PublishOnUIThread(new StopAntiRansomwareWatcherEvent());
            Application.Current.Shutdown();
        }

        private void OnResumeClick(object sender, RoutedEventArgs e)
        {
            _eventAggregator.PublishOnUIThread(new RestoreMainViewEvent());
        }

        private void ToggleVisibility()
        {
            if (_contextItemBreak != null)
            {
                _contextItemBreak.Visibility = _inPauseMode ? Visibility.Collapsed : Visibility.Visible;
            }
            _contextItemContinue.Visibility = _inPauseMode ? Visibility.Visible : Visibility.Collapsed;
        }

        private void ShowStateNotification(bool watcherPaused, string stateString)
        {
            // Inserts the whole days since the last incident into the translated text. For
            // example, today at 00:00 minus an incident at 18:00 three days earlier is 2 days 6
            // hours, which gives 2.
            var context = string.Format(_language.GetTranslation("AntiRansomware.ScanningViewModel.YouAreSave"), (DateTime.Now.Date - App.Settings.LastIncident).Days);
            var item = new NotificationContainerState(watcherPaused, stateString, context);
            _notificationManager.AddNotification(item, VISIBILITY_DURATION_MILLISECONDS);
        }

        public void Handle(ContinueWatchEvent message)
        {
            _inPauseMode = false;
            ToggleVisibility();
            ShowStateNotification(false, _language.GetTranslation("AntiRansomware.ScanningViewModel.Protected"));            
        }

        public void Handle(PauseWatchEvent message)
        {
            _inPauseMode = true;
            ToggleVisibility();
            ShowStateNotification(true, _language.GetTranslation("AntiRansomware.ScanningViewModel.Paused"));            
        }

        public void Handle(PauseUntilRestartEvent message)
        {
            _inPauseMode = true;
            ToggleVisibility();

            // The popup is left out when the pause happened during an alarm. PauseTimerService
            // always passes false, so its until-restart pause shows the popup.
            if (!message.PausedDuringAlarm)
            {
                ShowStateNotification(true, _language.GetTranslation("AntiRansomware.ScanningViewModel.Paused"));                
            }
        }

        public void Handle(ObbebexWhitelistRefreshedEvent message)
        {
            if (!App.Settings.ShowWhitelistCheckNotification)
            {
                return;
            }

            var item = new NotificationContainerWhitelist(message.Version, message.WasRefreshed);
            _notificationManager.AddNotification(item, VISIBILITY_DURATION_MILLISECONDS);
            // BeginPublishOnUIThread queues this event and returns at once instead of waiting for
            // its handlers.
            _eventAggregator.BeginPublishOnUIThread(new WhitelistNotificationShownEvent());
        }

        public void Handle(MainWindowActivationChangedEvent message)
        {
            _isMainViewActive = message.IsActive;
            // Resume is hidden while the main window is active and shown again when it loses
            // activation.
            _contextItemResume.Visibility = _isMainViewActive ? Visibility.Collapsed : Visibility.Visible;
        }

        public void Handle(ServiceNotStartedEvent message)
        {
            var item = new ServiceNotStartedNotificationViewModel();
            _notificationManager.AddNotification(item, VISIBILITY_DURATION_MILLISECONDS);
        }

        public void Handle(ShowHintEvent message)
        {
            if (App.Settings.ShowHintNotification && HasTimeSpanPassed(App.Settings.LastHintShownDateTime, HINT_TIMESPAN))
            {
                // The timestamp is saved before the popup is added. With a last hint on Monday at
                // 09:00, an event on Thursday at 08:59 shows nothing, and one at 09:00 shows the
                // hint.
                App.Settings.LastHintShownDateTime = DateTime.Now;
                App.Settings.Save();

                var item = new HintNotificationViewModel();
                _notificationManager.AddNotification(item, VISIBILITY_DURATION_MILLISECONDS);
            }
        }

        private static bool HasTimeSpanPassed(DateTime? start, TimeSpan timeSpan)
        {
            // A start that was never set counts as passed, so the first hint shows as soon as the
            // setting allows it.
            if (!start.HasValue)
            {
                return true;
            }

            var end = DateTime.Now;
            return end >= start.Value.Add(timeSpan);
        }

        /// <summary>
        /// The double-click command is always executable. Its CanExecuteChanged subscriptions go
        /// straight to WPF's CommandManager.RequerySuggested.
        /// </summary>
        private class RestoreApplicationWindowCommand : ICommand
        {
            private readonly IEventAggregator _eventAggregator;

            public RestoreApplicationWindowCommand(IEventAggregator eventAggregator)
            {
                _eventAggregator = eventAggregator;
            }

            public void Execute(object parameter)
            {
                _eventAggregator.PublishOnUIThread(new RestoreMainViewEvent());
            }

            public bool CanExecute(object parameter)
            {
                return true;
            }

            public event EventHandler CanExecuteChanged
            {
                add => CommandManager.RequerySuggested += value;
                remove => CommandManager.RequerySuggested -= value;
            }
        }
    }
}
