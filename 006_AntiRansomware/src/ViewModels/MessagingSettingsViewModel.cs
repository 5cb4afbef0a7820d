/*
 * Mirrors three notification settings between the UI and App.Settings. Each setter writes through
 * to settings and saves at once, so every assignment from the view causes a save.
 * LoadFromAppSettings fills the backing fields directly. AppSettingsChangedEvent reloads those
 * fields and raises change notifications for all three. Initialise must run to subscribe and load,
 * and Dispose unsubscribes.
 */
using System;
using AbCommons.ViewModels;
using AntiRansomware.Events;
using Caliburn.Micro;

namespace AntiRansomware.ViewModels
{
    public class MessagingSettingsViewModel : BaseViewModel, IDisposable, IHandle<AppSettingsChangedEvent>
    {
        private readonly IEventAggregator _eventAggregator;

        private bool _sendEmailNotification;
        private bool _showHintNotification;
        private string _sendEmailNotificationAddress;

        public bool SendEmailNotification
        {
            get { return _sendEmailNotification; }
            set
            {
                _sendEmailNotification = value;
                App.Settings.SendEmailOnAttack = value;
                App.Settings.Save();
                InvokePropertyChanged(nameof(SendEmailNotification));
            }
        }
        public string SendEmailNotificationAddress
        {
            get { return _sendEmailNotificationAddress; }
            set
            {
                _sendEmailNotificationAddress = value;
                App.Settings.AleartMail = value;
                App.Settings.Save();
                InvokePropertyChanged(nameof(SendEmailNotificationAddress));
            }
        }
        public bool ShowHintNotification
        {
            get { return _showHintNotification; }
            set
            {
                _showHintNotification = value;
                App.Settings.ShowHintNotification = value;
                App.Settings.Save();
                InvokePropertyChanged(nameof(ShowHintNotification));
            }
        }

        public MessagingSettingsViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        public void Initialise()
        {
            _eventAggregator.Subscribe(this);
            // Loading writes the fields without raising notifications.
            LoadFromAppSettings();
        }
        private void LoadFromAppSettings()
        {
            // Fields are assigned directly because the setters would save settings again for each
            // value.
            _sendEmailNotification = App.Settings.SendEmailOnAttack;
            _sendEmailNotificationAddress = App.Settings.AleartMail;
            _showHintNotification = App.Settings.ShowHintNotification;
        }

        public void Dispose()
        {
            _eventAggregator.Unsubscribe(this);
        }


        public void Handle(AppSettingsChangedEvent message)
        {
            LoadFromAppSettings();
            // The reload bypassed the setters, so the view learns of the new values only through
            // these notifications.
            InvokePropertyChanged(nameof(SendEmailNotificationAddress));
            InvokePropertyChanged(nameof(SendEmailNotification));
            InvokePropertyChanged(nameof(ShowHintNotification));
        }
    }
}
