/*
 * Drives the pause controls for the watcher: a drop-down of pause durations taken from
 * PauseTimerService, and one button that either starts a pause of the chosen length or asks for a
 * running pause to stop. Pause and continue events from elsewhere keep the paused flags in step,
 * and time-left events update the countdown label. Initialise subscribes and Dispose unsubscribes.
 */
using System;
using System.Collections.Generic;
using Caliburn.Micro;
using AntiRansomware.Service;
using AbCommons.ViewModels;
using AntiRansomware.Events;
using AntiRansomware.Model;

namespace AntiRansomware.ViewModels
{
    public class PauseViewModel : BaseViewModel,
        IDisposable,
        IHandle<ContinueWatchEvent>,
        IHandle<PauseWatchEvent>,
        IHandle<PauseWatchTimeLeftEvent>,
        IHandle<PauseUntilRestartEvent>
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly PauseTimerService _pauseTimerService;
        private bool _watcherPaused;
        private bool _watcherPausedUntilRestart;
        private string _labelTimeLeft;
        private string _breakDurationComboboxSelectedItem;
        /// <summary>
        /// Set whenever the user opens the drop-down or a duration is selected, and cleared after
        /// each button click.
        /// </summary>
        private bool _timeSelected;

        public PauseViewModel(IEventAggregator eventAggregator,
                             PauseTimerService pauseTimerService)
        {
            _eventAggregator = eventAggregator;
            _pauseTimerService = pauseTimerService;
        }

        /// <summary>
        /// The selected item is set through its setter, which also sets TimeSelected, so
        /// TimeSelected has to be reset after it.
        /// </summary>
        public void Initialise()
        {
            _eventAggregator.Subscribe(this);
            WatcherPaused = false;
            WatcherPausedUntilRestart = false;
            BreakDurationCombobox = _pauseTimerService.PauseTimes.DisplayNames();
            BreakDurationComboboxSelectedItem = _pauseTimerService.PauseTimes.FirstPauseTime.Displayname;
            TimeSelected = false;
        }

        public string LabelTimeLeft
        {
            get
            {
                return _labelTimeLeft;
            }
            set
            {
                _labelTimeLeft = value;
                InvokePropertyChanged("LabelTimeLeft");
            }
        }

        public bool TimeSelected
        {
            get
            {
                return _timeSelected;
            }
            set
            {
                _timeSelected = value;
                InvokePropertyChanged("TimeSelected");
            }
        }

        public bool WatcherPaused
        {
            get
            {
                return _watcherPaused;
            }
            set
            {
                _watcherPaused = value;
                InvokePropertyChanged("WatcherPaused");
                InvokePropertyChanged("WatcherPausedDuration");
            }
        }

        public bool WatcherPausedUntilRestart
        {
            get
            {
                return _watcherPausedUntilRestart;
            }
            set
            {
                _watcherPausedUntilRestart = value;
                InvokePropertyChanged("WatcherPausedUntilRestart");
                InvokePropertyChanged("WatcherPausedDuration");
            }
        }

        /// <summary>
        /// True only for a timed pause, not for one that lasts until restart; both setters above
        /// notify it because it is computed.
        /// </summary>
        public bool WatcherPausedDuration
        {
            get
            {
                return WatcherPaused && !WatcherPausedUntilRestart;
            }
        }

        public string BreakDurationComboboxSelectedItem
        {
            get
            {
                return _breakDurationComboboxSelectedItem;
            }
            set
            {
                _breakDurationComboboxSelectedItem = value;
                InvokePropertyChanged("BreakDurationComboboxSelectedItem");
                TimeSelected = true;
            }
        }

        public List<string> BreakDurationCombobox { get; set; }

        public void Dispose()
        {
            _eventAggregator.Unsubscribe(this);
        }

        public void DurationDropDownOpened()
        {
            TimeSelected = true;
        }

        /// <summary>
        /// When a pause is running, the button only publishes a stop request, and WatcherPaused
        /// stays true until a ContinueWatchEvent arrives. Otherwise the displayed name of the
        /// selected duration is mapped back to its pause time and published with PauseWatchEvent.
        /// </summary>
        public void BreakPlayClick()
        {
            if (WatcherPaused)
            {
                _eventAggregator.PublishOnUIThread(new StopPauseTimerEvent());
            }
            else
            {
                var pauseTime = _pauseTimerService.PauseTimes.GetDisplayedPauseTime(BreakDurationComboboxSelectedItem);
                _eventAggregator.PublishOnUIThread(new PauseWatchEvent(pauseTime));

                WatcherPaused = true;
            }

            TimeSelected = false;
        }

        public void Handle(ContinueWatchEvent message)
        {
            WatcherPaused = false;
            WatcherPausedUntilRestart = false;
        }

        /// <summary>
        /// Shows only the minute and second components, without hours: 4 minutes 5 seconds becomes
        /// "4 min. 5 sec.". The % makes each single-letter format a custom one.
        /// </summary>
        public void Handle(PauseWatchTimeLeftEvent message)
        {
            LabelTimeLeft = message.TimeLeft.ToString("%m' min. '") + message.TimeLeft.ToString("%s' sec.'");
        }

        public void Handle(PauseWatchEvent message)
        {
            WatcherPaused = true;
        }

        /// <summary>
        /// Sets only the until-restart flag; ContinueWatchEvent clears both flags.
        /// </summary>
        public void Handle(PauseUntilRestartEvent message)
        {
            WatcherPausedUntilRestart = true;
        }
    }
}
