/*
 * Holds the six child view models of the safe-mode screen and one Active flag per child. It
 * switches which child is shown in answer to aggregator events: each Switch handler sets its own
 * flag to true and the other five to false. Every flag setter raises a property change
 * notification, so bound views see the flags change one at a time, in the order the handler
 * assigns them. Initialise subscribes and selects the why-safe-mode page, and Dispose
 * unsubscribes.
 */
using System;
using AbCommons.ViewModels;
using AntiRansomware.Events;
using Caliburn.Micro;

namespace AntiRansomware.ViewModels
{
    public class SafemodeViewModel : BaseViewModel, IDisposable,
        IHandle<SwitchToWhatCanIDoEvent>, IHandle<SwitchToUseYoureVirusScannerEvent>,
        IHandle<SwitchToSafeYourDataEvent>, IHandle<SwitchToChangedFilesEvent>,
        IHandle<SwitchToIdentifyRansomwareEvent>
    {
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// One Active flag per child page; after any Switch handler runs, exactly one of these is
        /// true.
        /// </summary>
        private bool _whySafeModeActive;
        private WhySafeModeViewModel _whySafeModeViewModel;
        private bool _changedFilesActive;
        private ChangedFilesViewModel _changedFilesViewModel;
        private bool _whatCanIDoActive;
        private WhatCanIDoViewModel _whatCanIDoViewModel;
        private bool _useYoureVirusScannerActive;
        private bool _safeYourDataActive;
        private UseYoureVirusScannerViewModel _useYoureVirusScannerViewModel;
        private SafeYourDataViewModel _safeYourDataViewModel;
        private IdentifyRansomwareViewModel _identifyRansomwareViewModel;
        private bool _identifyRansomwareActive;

        /// <summary>
        /// The children are injected once and held in the fields above; the View properties expose
        /// them for binding and can replace them.
        /// </summary>
        public SafemodeViewModel(IEventAggregator eventAggregator, WhySafeModeViewModel whySafeModeViewModel,
            WhatCanIDoViewModel whatCanIDoViewModel, UseYoureVirusScannerViewModel useYoureVirusScannerViewModel,
            SafeYourDataViewModel safeYourDataViewModel, IdentifyRansomwareViewModel identifyRansomwareViewModel, ChangedFilesViewModel changedFilesViewModel)
        {
            _eventAggregator = eventAggregator;
            _whySafeModeViewModel = whySafeModeViewModel;
            _whatCanIDoViewModel = whatCanIDoViewModel;
            _useYoureVirusScannerViewModel = useYoureVirusScannerViewModel;
            _safeYourDataViewModel = safeYourDataViewModel;
            _identifyRansomwareViewModel = identifyRansomwareViewModel;
            _changedFilesViewModel = changedFilesViewModel;
        }

        /// <summary>
        /// ChangedFilesActive is not assigned here; on a first call it is still false from its
        /// field default. The subscription must happen before any Switch event can reach this
        /// instance.
        /// </summary>
        public void Initialise()
        {
            _eventAggregator.Subscribe(this);
            WhySafeModeActive = true;
            WhatCanIDoActive = false;
            UseYoureVirusScannerActive = false;
            SafeYourDataActive = false;
            IdentifyRansomwareActive = false;
        }

        /// <summary>
        /// The setter does not compare old and new values, so it raises a notification on every
        /// assignment, including when the value is unchanged; all flag setters below behave the
        /// same.
        /// </summary>
        public bool WhySafeModeActive
        {
            get => _whySafeModeActive;
            set
            {
                _whySafeModeActive = value;
                InvokePropertyChanged(nameof(WhySafeModeActive));
            }
        }

        /// <summary>
        /// Replacing a child swaps the object the view binds to without changing which page is
        /// active.
        /// </summary>
        public WhySafeModeViewModel WhySafeModeView
        {
            get => _whySafeModeViewModel;
            set
            {
                _whySafeModeViewModel = value;
                InvokePropertyChanged(nameof(WhySafeModeView));
            }
        }

        public bool ChangedFilesActive
        {
            get => _changedFilesActive;
            set
            {
                _changedFilesActive = value;
                InvokePropertyChanged(nameof(ChangedFilesActive));
            }
        }

        public ChangedFilesViewModel ChangedFilesView
        {
            get => _changedFilesViewModel;
            set
            {
                _changedFilesViewModel = value;
                InvokePropertyChanged(nameof(ChangedFilesView));
            }
        }

        public bool WhatCanIDoActive
        {
            get => _whatCanIDoActive;
            set
            {
                _whatCanIDoActive = value;
                InvokePropertyChanged(nameof(WhatCanIDoActive));
            }
        }

        public WhatCanIDoViewModel WhatCanIDoView
        {
            get => _whatCanIDoViewModel;
            set
            {
                _whatCanIDoViewModel = value;
                InvokePropertyChanged(nameof(WhatCanIDoView));
            }
        }

        public bool UseYoureVirusScannerActive
        {
            get => _useYoureVirusScannerActive;
            set
            {
                _useYoureVirusScannerActive = value;
                InvokePropertyChanged(nameof(UseYoureVirusScannerActive));
            }
        }

        public UseYoureVirusScannerViewModel UseYoureVirusScannerView
        {
            get => _useYoureVirusScannerViewModel;
            set
            {
                _useYoureVirusScannerViewModel = value;
                InvokePropertyChanged(nameof(UseYoureVirusScannerView));
            }
        }

        public bool SafeYourDataActive
        {
            get => _safeYourDataActive;
            set
            {
                _safeYourDataActive = value;
                InvokePropertyChanged(nameof(SafeYourDataActive));
            }
        }

        public SafeYourDataViewModel SafeYourDataView
        {
            get => _safeYourDataViewModel;
            set
            {
                _safeYourDataViewModel = value;
                InvokePropertyChanged(nameof(SafeYourDataView));
            }
        }

        public bool IdentifyRansomwareActive
        {
            get => _identifyRansomwareActive;
            set
            {
                _identifyRansomwareActive = value;
                InvokePropertyChanged(nameof(IdentifyRansomwareActive));
            }
        }

        public IdentifyRansomwareViewModel IdentifyRansomwareView
        {
            get => _identifyRansomwareViewModel;
            set
            {
                _identifyRansomwareViewModel = value;
                InvokePropertyChanged(nameof(IdentifyRansomwareView));
            }
        }

        /// <summary>
        /// Only publishes SwitchToWindowsRuntimeNormalModeEvent on the UI thread; this class makes
        /// no mode change itself and keeps its page flags as they are.
        /// </summary>
        public void SwitchToNormalMode()
        {
            _eventAggregator.PublishOnUIThread(new SwitchToWindowsRuntimeNormalModeEvent());
        }

        /// <summary>
        /// Example: coming from the changed-files page, WhatCanIDoActive becomes true before
        /// ChangedFilesActive is cleared on the last line, so bindings briefly see two pages
        /// active.
        /// </summary>
        public void Handle(SwitchToWhatCanIDoEvent message)
        {
            WhySafeModeActive = false;
            WhatCanIDoActive = true;
            UseYoureVirusScannerActive = false;
            SafeYourDataActive = false;
            IdentifyRansomwareActive = false;
            ChangedFilesActive = false;
        }

        /// <summary>
        /// Only unsubscribes; the child view models held here are not disposed.
        /// </summary>
        public void Dispose()
        {
            _eventAggregator.Unsubscribe(this);
        }

        /// <summary>
        /// Same six assignments as the other handlers, with only the virus-scanner flag set to
        /// true.
        /// </summary>
        public void Handle(SwitchToUseYoureVirusScannerEvent message)
        {
            WhySafeModeActive = false;
            WhatCanIDoActive = false;
            UseYoureVirusScannerActive = true;
            SafeYourDataActive = false;
            IdentifyRansomwareActive = false;
            ChangedFilesActive = false;
        }

        /// <summary>
        /// Selects the save-your-data page; a previously active changed-files page stays true until
        /// the last assignment.
        /// </summary>
        public void Handle(SwitchToSafeYourDataEvent message)
        {
            WhySafeModeActive = false;
            WhatCanIDoActive = false;
            UseYoureVirusScannerActive = false;
            SafeYourDataActive = true;
            IdentifyRansomwareActive = false;
            ChangedFilesActive = false;
        }

        /// <summary>
        /// ChangedFilesActive is set last, so every other flag is already false when this page
        /// turns on.
        /// </summary>
        public void Handle(SwitchToChangedFilesEvent message)
        {
            WhySafeModeActive = false;
            WhatCanIDoActive = false;
            UseYoureVirusScannerActive = false;
            SafeYourDataActive = false;
            IdentifyRansomwareActive = false;
            ChangedFilesActive = true;
        }

        /// <summary>
        /// Selects the identify-ransomware page; only ChangedFilesActive is cleared after it is set
        /// to true.
        /// </summary>
        public void Handle(SwitchToIdentifyRansomwareEvent message)
        {
            WhySafeModeActive = false;
            WhatCanIDoActive = false;
            UseYoureVirusScannerActive = false;
            SafeYourDataActive = false;
            IdentifyRansomwareActive = true;
            ChangedFilesActive = false;
        }
    }
}
