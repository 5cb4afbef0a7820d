/*
 * Runs the countdown for a pause in monitoring on a background task. It publishes the seconds left
 * once a second and publishes ContinueWatchEvent when time runs out. StopPauseTimerEvent ends a
 * pause at once. Initialise subscribes to the aggregator and builds PauseTimes, and a language
 * change rebuilds the list so its display names follow the new language.
 */
using AntiRansomware.Events;
using AntiRansomware.Model;
using Caliburn.Micro;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace AntiRansomware.Service
{
    public class PauseTimerService : IHandle<StopPauseTimerEvent>, IHandle<PauseWatchEvent>, IHandle<AppLanguageChangedEvent>, IDisposable
    {
        private const int SECONDS_IN_A_MINUTE = 60;

        private readonly IEventAggregator _eventAggregator;
        private bool _pauseActive;
        /// <summary>
        /// Counts the pause runs. Each runner keeps its own number and stops publishing once this
        /// count has moved past it.
        /// </summary>
        private int _pauseRun;

        public PauseTimes PauseTimes { get; set; }

        public PauseTimerService(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        public void Initialise()
        {
            _eventAggregator.Subscribe(this);
            InitialisePauseTime();
        }

        private void InitialisePauseTime()
        {
            PauseTimes = new PauseTimes();

            PauseTimes.Add("1 min", 1); //Never change this value!;
            PauseTimes.Add("10 min", 10);
            // The until-restart entry takes its label from the application resources and the
            // minute value -1. The other labels are fixed strings.
            PauseTimes.Add(
                Application.Current.Resources["AntiRansomware.PauseTimerService.UntilRestart"].ToString(), -1);
        }

        public void Handle(PauseWatchEvent message)
        {
            _pauseActive = true;
            // Each pause starts a new task; an earlier one still counting down sees the newer run
            // number and ends without a word.
            var run = Interlocked.Increment(ref _pauseRun);
            Task.Run(() => { PauseRunner(message.PauseTime, run); });
        }

        public void Handle(StopPauseTimerEvent message)
        {
            // Clearing the flag makes a running countdown end at its next check without publishing
            // anything. ContinueWatchEvent is therefore published only once, from here.
            _pauseActive = false;
            _eventAggregator.PublishOnUIThread(new ContinueWatchEvent());
        }

        private void PauseRunner(PauseTime pauseTime, int run)
        {
            if (pauseTime.UntilRestart)
            {
                // An until-restart pause has no countdown. It publishes a single
                // PauseUntilRestartEvent, and nothing here ends it later.
                _eventAggregator.PublishOnUIThread(new PauseUntilRestartEvent(false));
            }
            else
            {
                // A 10-minute pause starts at 600 and publishes 600 down to 1, sleeping one second
                // after each, so it lasts about ten minutes unless a stop or a newer pause ends it
                // first.
                for (int secondsLeft = pauseTime.MinuteValue * SECONDS_IN_A_MINUTE; secondsLeft > 0 && _pauseActive && run == _pauseRun; secondsLeft--)
                {
                    _eventAggregator.PublishOnUIThread(new PauseWatchTimeLeftEvent(TimeSpan.FromSeconds(secondsLeft)));
                    Thread.Sleep(TimeSpan.FromSeconds(1));
                }

                if (_pauseActive && run == _pauseRun)
                {
                    _eventAggregator.PublishOnUIThread(new ContinueWatchEvent());
                }
            }
        }

        public void Dispose()
        {
            _eventAggregator.Unsubscribe(this);
        }

        public void Handle(AppLanguageChangedEvent message)
        {
            InitialisePauseTime();
        }
    }
}
