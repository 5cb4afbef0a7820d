/*
 * On a factory-settings reset event, writes default values into App.Settings, saves them, and then
 * announces that settings changed.
 */
using AntiRansomware.Events;
using Caliburn.Micro;
using System;

namespace AntiRansomware.Service
{
    public class ResetAppSettingsService : IHandle<ResetToFactorySettingsEvent>, IDisposable
    {
        private readonly IEventAggregator _eventAggregator;

        public ResetAppSettingsService(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        public void Dispose()
        {
            _eventAggregator.Unsubscribe(this);
        }

        internal void Initialise()
        {
            _eventAggregator.Subscribe(this);
        }

        public void Handle(ResetToFactorySettingsEvent message)
        {
            // Only a complete reset writes and saves the defaults. In every other case the
            // settings stay as they are, yet AppSettingsChangedEvent is still published.
            if (message.ResetComplete)
            {
                App.Settings.AleartMail = string.Empty;
                App.Settings.ExplantionSeen = false;
                App.Settings.IsAutomaticUpdateEnabled = true;
                App.Settings.SecondsTillRestart = 10;
                App.Settings.SendEmailOnAttack = false;
                App.Settings.StartAlongsideWindows = true;
                App.Settings.WatcherActiv = true;

                App.Settings.Save();
            }

            _eventAggregator.PublishOnUIThread(new AppSettingsChangedEvent());
        }

    }
}
