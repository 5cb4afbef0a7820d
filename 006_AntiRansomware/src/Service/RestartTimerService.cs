using AntiRansomware.Events;
using Caliburn.Micro;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace AntiRansomware.Service
{
    /// <summary>
    /// After an alarm, counts down SecondsTillRestart seconds and then switches to safe mode unless
    /// an AbortAlarmEvent clears the flag first, in which case watching resumes.
    /// </summary>
    public class RestartTimerService : IHandle<ShowAlarmEvent>, IHandle<AbortAlarmEvent>, IDisposable
    {
        
        private readonly IEventAggregator _eventAggregator;
        private bool _restartBecauseAlarmAktive;

        public RestartTimerService(IEventAggregator eventAggregator)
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
        }

        private void RestartRunner()
        {
            // With SecondsTillRestart at zero or below the loop is skipped and safe mode follows
            // at once.
            for (int t = App.Settings.SecondsTillRestart; t > 0 && _restartBecauseAlarmAktive; t--)
            {
                _eventAggregator.PublishOnUIThread(new RestartTimeLeftEvent(TimeSpan.FromSeconds(t)));
                Thread.Sleep(TimeSpan.FromSeconds(1));
            }

            if (_restartBecauseAlarmAktive)
            {
                _eventAggregator.PublishOnUIThread(new SwitchToWindowsRuntimeSafeModeEvent());
            }
            else
            {
                _eventAggregator.PublishOnUIThread(new ContinueWatchEvent());
            }
        }

        public void Handle(ShowAlarmEvent message)
        {
            _restartBecauseAlarmAktive = true;
            Task.Run(() => { RestartRunner(); });
        }

        public void Handle(AbortAlarmEvent message)
        {
            _restartBecauseAlarmAktive = false;
        }
    }
}
