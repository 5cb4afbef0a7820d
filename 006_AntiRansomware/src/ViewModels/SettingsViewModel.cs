/*
 * Hosts the settings screen. It holds five child view models and three Active flags that choose
 * whether the program, general or support page is shown, and it switches those flags in answer to
 * aggregator events. SettingsSwitchView and MessagingSettingsView have no flag, so this class
 * never hides or shows them. Initialise subscribes and selects the program page, and Dispose
 * unsubscribes.
 */
using System;
using AbCommons.ViewModels;
using AntiRansomware.Events;
using Caliburn.Micro;

namespace AntiRansomware.ViewModels
{
    public class SettingsViewModel : BaseViewModel, IDisposable, IHandle<ActivateSupportSettingsViewEvent>,
        IHandle<ActivateGeneralSettingsViewEvent>, IHandle<ActivateProgramSettingsViewEvent>
    {
        private readonly IEventAggregator _eventAggregator;
        private GeneralSettingsViewModel _generalSettingsViewModel;
        private SettingsSwitchViewModel _settingsSwitchViewModel;
        private SupportSettingsViewModel _supportSettingsViewModel;
        private ProgramSettingsViewModel _programSettingsViewModel;
        private MessagingSettingsViewModel _messagingSettingsViewModel;
        /// <summary>
        /// Three page flags; Initialise and each handler leave exactly one of them true.
        /// </summary>
        private bool _programSettingsActive;
        private bool _generalSettingsActive;
        private bool _supportSettingsActive;

        public SettingsViewModel(IEventAggregator eventAggregator,
            ProgramSettingsViewModel programSettingsViewModel,
            MessagingSettingsViewModel messagingSettingsViewModel, SupportSettingsViewModel supportSettingsViewModel,
            GeneralSettingsViewModel generalSettingsViewModel, SettingsSwitchViewModel settingsSwitchViewModel)
        {
            _eventAggregator = eventAggregator;
            _programSettingsViewModel = programSettingsViewModel;
            _messagingSettingsViewModel = messagingSettingsViewModel;
            _supportSettingsViewModel = supportSettingsViewModel;
            _generalSettingsViewModel = generalSettingsViewModel;
            _settingsSwitchViewModel = settingsSwitchViewModel;
        }

        /// <summary>
        /// Only unsubscribes from the aggregator; the five child view models are not disposed here.
        /// </summary>
        public void Dispose()
        {
            _eventAggregator.Unsubscribe(this);
        }

        /// <summary>
        /// The subscription must come first so later Activate events reach this instance; the flags
        /// end in the same state the program-settings handler produces.
        /// </summary>
        public void Initialise()
        {
            _eventAggregator.Subscribe(this);
            ProgramSettingsActive = true;
            GeneralSettingsActive = false;
            SupportSettingsActive = false;
        }

        /// <summary>
        /// Both other flags are cleared before the support flag is set, so bindings never see two
        /// pages true during this switch.
        /// </summary>
        public void Handle(ActivateSupportSettingsViewEvent message)
        {
            ProgramSettingsActive = false;
            GeneralSettingsActive = false;
            SupportSettingsActive = true;
        }

        /// <summary>
        /// The general flag is set between the two clears; coming from the support page, two flags
        /// are briefly true until SupportSettingsActive is cleared.
        /// </summary>
        public void Handle(ActivateGeneralSettingsViewEvent message)
        {
            ProgramSettingsActive = false;
            GeneralSettingsActive = true;
            SupportSettingsActive = false;
        }

        /// <summary>
        /// The program flag is set first, so coming from the general or support page, two flags are
        /// true until the next assignments clear them.
        /// </summary>
        public void Handle(ActivateProgramSettingsViewEvent message)
        {
            ProgramSettingsActive = true;
            GeneralSettingsActive = false;
            SupportSettingsActive = false;
        }

        /// <summary>
        /// Raises a notification on every assignment, even when the value is unchanged, because the
        /// setter does not compare old and new values; the other two flag setters do the same.
        /// </summary>
        public bool ProgramSettingsActive
        {
            get => _programSettingsActive;
            set
            {
                _programSettingsActive = value;
                InvokePropertyChanged(nameof(ProgramSettingsActive));
            }
        }

        public bool GeneralSettingsActive
        {
            get => _generalSettingsActive;
            set
            {
                _generalSettingsActive = value;
                InvokePropertyChanged(nameof(GeneralSettingsActive));
            }
        }

        public bool SupportSettingsActive
        {
            get => _supportSettingsActive;
            set
            {
                _supportSettingsActive = value;
                InvokePropertyChanged(nameof(SupportSettingsActive));
            }
        }

        /// <summary>
        /// Has no Active flag; it is exposed alongside the pages for binding, and none of the
        /// handlers touches it.
        /// </summary>
        public SettingsSwitchViewModel SettingsSwitchView
        {
            get => _settingsSwitchViewModel;
            set
            {
                _settingsSwitchViewModel = value;
                InvokePropertyChanged(nameof(SettingsSwitchView));
            }
        }

        /// <summary>
        /// Replacing the child here changes what the program page shows, not whether it is active.
        /// </summary>
        public ProgramSettingsViewModel ProgramSettingsView
        {
            get => _programSettingsViewModel;
            set
            {
                _programSettingsViewModel = value;
                InvokePropertyChanged(nameof(ProgramSettingsView));
            }
        }

        public GeneralSettingsViewModel GeneralSettingsView
        {
            get => _generalSettingsViewModel;
            set
            {
                _generalSettingsViewModel = value;
                InvokePropertyChanged(nameof(GeneralSettingsView));
            }
        }

        public SupportSettingsViewModel SupportSettingsView
        {
            get => _supportSettingsViewModel;
            set
            {
                _supportSettingsViewModel = value;
                InvokePropertyChanged(nameof(SupportSettingsView));
            }
        }

        /// <summary>
        /// Injected and bindable like the other children, but no event or flag in this class
        /// selects it.
        /// </summary>
        public MessagingSettingsViewModel MessagingSettingsView
        {
            get => _messagingSettingsViewModel;
            set
            {
                _messagingSettingsViewModel = value;
                InvokePropertyChanged(nameof(MessagingSettingsView));
            }
        }
    }
}
