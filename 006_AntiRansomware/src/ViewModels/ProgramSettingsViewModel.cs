/*
 * Binds three program settings: start with Windows, monitoring on or off, and the restart delay in
 * seconds. The start-with-Windows and delay setters write through to App.Settings and save, and
 * start-with-Windows also publishes an event. The monitor checkbox writes no setting. It publishes
 * a start or uninstall request on a background thread and disables itself until
 * AntiRansomwareWatcherStateChangedEvent enables it again. AppSettingsChangedEvent reloads the
 * fields and raises notifications again. Initialise subscribes, enables the checkbox and loads.
 */
using System;
using AbCommons.ViewModels;
using AntiRansomware.Events;
using Caliburn.Micro;

namespace AntiRansomware.ViewModels
{
    public class ProgramSettingsViewModel : BaseViewModel, IDisposable, IHandle<AppSettingsChangedEvent>, IHandle<AntiRansomwareWatcherStateChangedEvent>
    {
        private bool _checkBoxStartAlongsideWindows;
        private bool _checkBoxMonitor;
        private int _textBoxShutDownIn;
        private bool _monitoringCheckBoxEnabled;
        private readonly IEventAggregator _eventAggregator;

        public ProgramSettingsViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        public void Dispose()
        {
            _eventAggregator.Unsubscribe(this);
        }

        public void Initialise()
        {
            _eventAggregator.Subscribe(this);
            MonitoringCheckBoxEnabled = true;
            LoadFromAppSettings();
        }
        /// <summary>
        /// Fields are filled directly because the setters have side effects: saving, or publishing
        /// start and uninstall requests.
        /// </summary>
        private void LoadFromAppSettings(){
            _checkBoxStartAlongsideWindows = App.Settings.StartAlongsideWindows;
            // The monitor checkbox shows the stored WatcherActiv value; toggling it changes that
            // value only through whatever handles the published events.
            _checkBoxMonitor = App.Settings.WatcherActiv;
            _textBoxShutDownIn = App.Settings.SecondsTillRestart;
        }

        public bool CheckBoxStartAlongsideWindows
        {
            get { return _checkBoxStartAlongsideWindows; }
            set
            {
                _checkBoxStartAlongsideWindows = value;
                App.Settings.StartAlongsideWindows = value;
                App.Settings.Save();
                // Settings are saved before the event is published, so App.Settings already holds
                // the new value when handlers run.
                _eventAggregator.PublishOnUIThread(new StartAlongsideWindowsSettingsChangedEvent());
                InvokePropertyChanged("CheckBoxStartAlongsideWindows");
            }
        }
        public bool CheckBoxMonitor
        {
            get { return _checkBoxMonitor; }
            set
            {
                _checkBoxMonitor = value;
                if (_checkBoxMonitor)
                {
                    // The request is published on a background thread, so the setter returns
                    // without waiting for the watcher.
                    _eventAggregator.PublishOnBackgroundThread(new StartAntiRansomwareWatcherEvent());
                }
                else
                {
                    _eventAggregator.PublishOnBackgroundThread(new UninstallAntiRansomwareWatcherEvent());
                    
                }
                InvokePropertyChanged("CheckBoxMonitor");
                // The checkbox stays disabled until a watcher state change event arrives or
                // Initialise runs again.
                MonitoringCheckBoxEnabled = false;
            }
        }

        public bool MonitoringCheckBoxEnabled
        {
            get { return _monitoringCheckBoxEnabled; }
            set
            {
                _monitoringCheckBoxEnabled = value;
                InvokePropertyChanged("MonitoringCheckBoxEnabled");
            }
        }

        /// <summary>
        /// No range check is made here; a zero or negative value is stored and saved as given.
        /// </summary>
        public int TextBoxShutDownIn
        {
            get { return _textBoxShutDownIn; }
            set
            {
                _textBoxShutDownIn = value;
                App.Settings.SecondsTillRestart = value;
                App.Settings.Save();
                InvokePropertyChanged("TextBoxShutDownIn");
            }
        }


        public void ResetNow()
        {
            _eventAggregator.PublishOnUIThread(new ShowResetDialogEvent());
        }


        public void SwitchToSafeMode()
        {
            _eventAggregator.PublishOnUIThread(new SwitchToWindowsRuntimeSafeModeEvent());
        }


        public void Handle(AppSettingsChangedEvent message)
        {
            // The reload leaves MonitoringCheckBoxEnabled as it was.
            LoadFromAppSettings();
            InvokePropertyChanged("CheckBoxStartAlongsideWindows");
            InvokePropertyChanged("CheckBoxMonitor");
            InvokePropertyChanged("TextBoxShutDownIn");
        }

        public void Handle(AntiRansomwareWatcherStateChangedEvent message)
        {
            // The message content is ignored; any state change enables the checkbox again.
            MonitoringCheckBoxEnabled = true;
        }
    }
}
