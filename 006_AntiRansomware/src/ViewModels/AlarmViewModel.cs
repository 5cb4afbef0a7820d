/*
 * Shows the alarm for a suspicious process and lets the user either restart into safe mode or keep
 * monitoring. Initialise subscribes it to the event aggregator. After that, a ShowAlarmEvent sets
 * the shown process name and stores its ProcessData, and RestartTimeLeftEvent updates the
 * countdown label. The stored ProcessData is what ContiniueMonitoring later passes back in
 * AbortAlarmEvent, so the alarm handler and that button share the field. Dispose unsubscribes,
 * which ends event delivery.
 */
using AbCommons.ViewModels;
using AntiRansomware.Events;
using AntiRansomware.Model;
using Caliburn.Micro;
using System;

namespace AntiRansomware.ViewModels
{
    public class AlarmViewModel : BaseViewModel, IHandle<ShowAlarmEvent>, IHandle<RestartTimeLeftEvent>, IDisposable
    {
        #region Fields and Properties
        private readonly IEventAggregator _eventAggregator;
        private string _processName;
        private string _labelTimeRemaining;
        private bool _knownProcessName;
        /// <summary>
        /// Holds the process from the last ShowAlarmEvent that was identified. It is null when the
        /// latest alarm had none, and ContiniueMonitoring then sends AbortAlarmEvent with null.
        /// </summary>
        private ProcessData _suspiciousProcessData = null;

        public AlarmViewModel(IEventAggregator eventAggregator)
        {
            this._eventAggregator = eventAggregator;
        }
        #endregion

        #region Entry/Init
        public void Initialise()
        {
            this._eventAggregator.Subscribe(this);
            // Defaults to true until a ShowAlarmEvent reports an unidentified process.
            this.KnownProcessName = true;
        }

        #region Properties
        public string LabelTimeRemaining
        {
            get
            {
                return _labelTimeRemaining;
            }
            set
            {
                this._labelTimeRemaining = value;
                this.InvokePropertyChanged(nameof(LabelTimeRemaining));
            }
        }

        public string ProcessName
        {
            get
            {
                return _processName;
            }
            set
            {
                this._processName = value;
                this.InvokePropertyChanged(nameof(ProcessName));
            }
        }

        public bool KnownProcessName
        {
            get
            {
                return this._knownProcessName;
            }
            set
            {
                this._knownProcessName = value;
                this.InvokePropertyChanged(nameof(KnownProcessName));
            }
        }
        #endregion

        public void Dispose()
        {
            this._eventAggregator.Unsubscribe(this);
        }
        #endregion

        #region Eventhandling
        public void Handle(ShowAlarmEvent message)
        {
            // A null SuspiciousProcessData and one not marked ProcessIdentified both fall through
            // to the else branch, through the ?? false fallback.
            if (message.SuspiciousProcessData?.ProcessIdentified ?? false)
            {
                try
                {
                    this._suspiciousProcessData = message.SuspiciousProcessData;
                    this.ProcessName = message.SuspiciousProcessData.ProcessName;
                    this.KnownProcessName = true;
                }
                catch (Exception)
                {
                    // The data was already stored on the line before, so if reading ProcessName or
                    // raising the notification throws, only the name is flagged unknown.
                    this.KnownProcessName = false;
                }
            }
            else
            {
                this.KnownProcessName = false;
                this._suspiciousProcessData = null;
            }
        }

        public void Handle(RestartTimeLeftEvent message)
        {
            // Formats the seconds with a unit suffix: 30 seconds gives "30 s", and a fractional
            // value keeps its decimals.
            this.LabelTimeRemaining = string.Format("{0} s", message.TimeLeft.TotalSeconds);
        }
        #endregion

        #region ButtonMethods
        public void RestartNow()
        {
            // Only publishes; the restart is left to whichever subscriber handles
            // SwitchToWindowsRuntimeSafeModeEvent.
            this._eventAggregator.PublishOnUIThread(new SwitchToWindowsRuntimeSafeModeEvent());
        }

        public void ContiniueMonitoring()
        {
            // Hands back the stored process data, which is null if the last alarm's process was
            // not identified.
            this._eventAggregator.PublishOnUIThread(new AbortAlarmEvent(_suspiciousProcessData));
        }
        #endregion
    }
}
