/*
 * Shows guidance after an alarm, naming the suspicious process if one was saved in
 * App.Settings.SuspiciousProcess. Initialise reads that saved value, builds ProcessData through
 * ProcessDataFactory and sets the shown name. The same ProcessData is later sent back in
 * AbortAlarmEvent when the user returns to normal mode. The other button moves on to the virus
 * scanner page.
 */
using AbCommons.ViewModels;
using AntiRansomware.Events;
using AntiRansomware.Model;
using Caliburn.Micro;
using System;

namespace AntiRansomware.ViewModels
{
    public class WhatCanIDoViewModel : BaseViewModel, IDisposable
    {
        #region Fields and Properties
        private readonly IEventAggregator _eventAggregator;
        private bool _knownProcessName;
        private string _processName;

        private ProcessData _processData;
        public WhatCanIDoViewModel(IEventAggregator eventAggregator)
        {
            this._eventAggregator = eventAggregator;
        }

        internal void Initialise()
        {
            this._eventAggregator.Subscribe(this);

            string suspiciousProcess = App.Settings.SuspiciousProcess;
            // Null, empty or whitespace-only values leave _processData null, so SwitchToNormalMode
            // then sends AbortAlarmEvent with null.
            if (string.IsNullOrWhiteSpace(suspiciousProcess))
            {
                this.KnownProcessName = false;
                return;
            }

            // KnownProcessName is set true only after Create and the name assignment succeed.
            _processData = ProcessDataFactory.Create(suspiciousProcess);
            this.ProcessName = _processData.ProcessName;
            this.KnownProcessName = true;
        }

        #region Properties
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

        #region ButtonMethods
        public void SwitchToNormalMode()
        {
            // The alarm is aborted with the stored data before the switch to normal mode is
            // published.
            this._eventAggregator.PublishOnUIThread(new AbortAlarmEvent(_processData));

            this._eventAggregator.PublishOnUIThread(new SwitchToWindowsRuntimeNormalModeEvent());
        }

        public void SwitchToUseYoureVirusScanner()
        {
            this._eventAggregator.PublishOnUIThread(new SwitchToUseYoureVirusScannerEvent());
        }
        #endregion
    }
}
