/*
 * Starts a countdown in seconds when an alarm is shown. If the alarm is still active when the
 * countdown ends, it publishes SwitchToWindowsRuntimeSafeModeEvent, which
 * WindowsRuntimeModeService handles. If the alarm was aborted, it publishes ContinueWatchEvent
 * instead.
 */
using AntiRansomware.Events;
using Caliburn.Micro;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace AntiRansomware.Service
{
    public class RestartTimerService : IHandle<ShowAlarmEvent>, IHandle<AbortAlarmEvent>, IDisposable
    {
        
        private readonly IEventAggregator _eventAggregator;
        private bool _restartBecauseAlarmActive;
        /// <summary>
        /// Counts the alarm runs, so a countdown started by an earlier alarm can tell that it has
        /// been overtaken.
        /// </summary>
        private int _restartRun;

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

        private void RestartRunner(int run)
        {
            // The length is read from the settings when the countdown starts. The reset default of
            // 10 publishes 10 down to 1. A value of zero or less publishes no ticks and decides at
            // once.
            for (int secondsLeft = App.Settings.SecondsTillRestart; secondsLeft > 0 && _restartBecauseAlarmActive && run == _restartRun; secondsLeft--)
            {
                _eventAggregator.PublishOnUIThread(new RestartTimeLeftEvent(TimeSpan.FromSeconds(secondsLeft)));
                Thread.Sleep(TimeSpan.FromSeconds(1));
            }

            // A countdown overtaken by a newer alarm leaves the outcome to that one.
            if (run != _restartRun)
            {
                return;
            }

            if (_restartBecauseAlarmActive)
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
            _restartBecauseAlarmActive = true;
            var run = Interlocked.Increment(ref _restartRun);
            Task.Run(() => { RestartRunner(run); });
        }

        public void Handle(AbortAlarmEvent message)
        {
            // Only clears the flag. The running countdown sees it within about a second, stops,
            // and publishes ContinueWatchEvent.
            _restartBecauseAlarmActive = false;
        }
    }
}
