/*
 * Hosts the main-mode screen, built from seven child view models that are injected through the
 * constructor and exposed as properties for binding. Four Active flags pick which of the
 * directories, settings, explanation or whitelist panels is shown. Each Activate event handler
 * sets one flag true and the other three false. Initialise subscribes, initialises the explanation
 * child without tutorial mode and starts on the directories panel. Dispose only unsubscribes this
 * instance and leaves the children alone.
 */
using System;
using AbCommons.ViewModels;
using AntiRansomware.Events;
using Caliburn.Micro;

namespace AntiRansomware.ViewModels
{
    public class NormalModeViewModel : BaseViewModel, IDisposable, IHandle<ActivateDirectorieViewEvent>, IHandle<ActivateExplanationViewEvent>, IHandle<ActivateSettingsViewEvent>, IHandle<ActivateWhitelistViewEvent>
    {
        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// These four flags form a one-of-four selection, but only the handlers and Initialise keep
        /// it that way. Their setters do not enforce it, so assigning one flag directly leaves the
        /// others as they were.
        /// </summary>
        private bool _settingsActive;
        private bool _directoriesActive;
        private bool _explanationActive;
        private bool _whitelistActive;

        /// <summary>
        /// These hold the same child instances the container passed in until a property setter
        /// replaces one.
        /// </summary>
        private SettingsViewModel _settingsViewModel;
        private FolderListViewModel _folderListViewModel;
        private PauseViewModel _pauseViewModel;
        private ViewSwitchViewModel _viewSwitchViewModel;
        private ScanningViewModel _scanningViewModel;
        private ExplanationViewModel _explanationViewModel;
        private WhitelistProcessListViewModel _whitelistProcessListViewModel;

        /// <summary>
        /// The constructor only stores references. Nothing is subscribed until Initialise runs.
        /// </summary>
        public NormalModeViewModel(IEventAggregator eventAggregator,
            SettingsViewModel settingsViewModel,
            FolderListViewModel folderListViewModel,
            PauseViewModel pauseViewModel,
            ViewSwitchViewModel viewSwitchViewModel,
            ScanningViewModel scanningViewModel,
            ExplanationViewModel explanationViewModel,
            WhitelistProcessListViewModel whitelistProcessListViewModel)
        {
            _eventAggregator = eventAggregator;
            _settingsViewModel = settingsViewModel;
            _folderListViewModel = folderListViewModel;
            _pauseViewModel = pauseViewModel;
            _viewSwitchViewModel = viewSwitchViewModel;
            _scanningViewModel = scanningViewModel;
            _explanationViewModel = explanationViewModel;
            _whitelistProcessListViewModel = whitelistProcessListViewModel;
        }

        #region IDisposable

        public void Dispose()
        {
            _eventAggregator.Unsubscribe(this);
        }

        public void Initialise()
        {
            _eventAggregator.Subscribe(this);
            // Passing false sets Tuturial to false. This call also subscribes the explanation
            // model and selects its first page.
            _explanationViewModel.Initialise(false);
            DirectoriesActive = true;
            SettingsActive = false;
            ExplanationActive = false;
            WhitelistActive = false;
        }

        #endregion

        #region IHandle

        public void Handle(ActivateDirectorieViewEvent message)
        {
            // The new flag is set before the old ones are cleared, so between notifications two
            // flags can be true at once. The explanation and whitelist handlers clear first
            // instead.
            DirectoriesActive = true;
            SettingsActive = false;
            ExplanationActive = false;
            WhitelistActive = false;
        }

        public void Handle(ActivateExplanationViewEvent message)
        {
            DirectoriesActive = false;
            SettingsActive = false;
            ExplanationActive = true;
            WhitelistActive = false;

        }

        public void Handle(ActivateSettingsViewEvent message)
        {
            // Here the directories flag is cleared before settings is set, but explanation or
            // whitelist is cleared only afterwards, so two flags can briefly be true.
            DirectoriesActive = false;
            SettingsActive = true;
            ExplanationActive = false;
            WhitelistActive = false;
        }

        public void Handle(ActivateWhitelistViewEvent message)
        {
            DirectoriesActive = false;
            SettingsActive = false;
            ExplanationActive = false;
            WhitelistActive = true;
        }

        #endregion

        /// <summary>
        /// Replacing a child through any of these setters does not unsubscribe or dispose the
        /// previous instance; it only raises the property notification.
        /// </summary>
        public ScanningViewModel ScanningView
        {
            get { return _scanningViewModel; }
            set
            {
                _scanningViewModel = value;
                InvokePropertyChanged("ScanningView");
            }
        }

        public ExplanationViewModel ExplanationView
        {
            get { return _explanationViewModel; }
            set
            {
                _explanationViewModel = value;
                InvokePropertyChanged("ExplanationView");
            }
        }

        public PauseViewModel PauseView
        {
            get { return _pauseViewModel; }
            set
            {
                _pauseViewModel = value;
                InvokePropertyChanged("PauseView");
            }
        }

        public ViewSwitchViewModel ViewSwitchView
        {
            get { return _viewSwitchViewModel; }
            set
            {
                _viewSwitchViewModel = value;
                InvokePropertyChanged("ViewSwitchView");
            }
        }

        public SettingsViewModel SettingsView
        {
            get { return _settingsViewModel; }
            set
            {
                _settingsViewModel = value;
                InvokePropertyChanged("SettingsView");
            }
        }

        public FolderListViewModel FolderListView
        {
            get { return _folderListViewModel; }
            set
            {
                _folderListViewModel = value;
                InvokePropertyChanged("FolderListView");
            }
        }

        public WhitelistProcessListViewModel WhitelistView
        {
            get { return _whitelistProcessListViewModel; }
            set
            {
                _whitelistProcessListViewModel = value;
                InvokePropertyChanged("WhitelistView");
            }
        }

        /// <summary>
        /// There is no equality check, so every assignment raises a notification even when the
        /// value is unchanged.
        /// </summary>
        public bool SettingsActive
        {
            get { return _settingsActive; }
            set
            {

                _settingsActive = value;
                InvokePropertyChanged("SettingsActive");
            }
        }

        public bool WhitelistActive
        {
            get { return _whitelistActive; }
            set
            {
                _whitelistActive = value;
                InvokePropertyChanged("WhitelistActive");
            }
        }

        public bool DirectoriesActive
        {
            get { return _directoriesActive; }
            set
            {
                _directoriesActive = value;
                InvokePropertyChanged("DirectoriesActive");
            }
        }

        public bool ExplanationActive
        {
            get { return _explanationActive; }
            set
            {
                _explanationActive = value;
                InvokePropertyChanged("ExplanationActive");

            }
        }
    }
}
