/*
 * Backs a page with one action: SwitchToSafeYourData publishes SwitchToSafeYourDataEvent on the UI
 * thread for another subscriber to act on. Initialise subscribes it to the aggregator and Dispose
 * unsubscribes it; it handles no events itself.
 */
using AbCommons.ViewModels;
using AntiRansomware.Events;
using Caliburn.Micro;
using System;

namespace AntiRansomware.ViewModels
{
    public class UseYoureVirusScannerViewModel : BaseViewModel, IDisposable
    {
        #region Fields and Properties
        private readonly IEventAggregator _eventAggregator;
        public UseYoureVirusScannerViewModel(IEventAggregator eventAggregator)
        {
            this._eventAggregator = eventAggregator;
        }

        internal void Initialise()
        {
            this._eventAggregator.Subscribe(this);
        }

        public void Dispose()
        {
            this._eventAggregator.Unsubscribe(this);
        }
        #endregion

        #region Buttons
        public void SwitchToSafeYourData()
        {
            this._eventAggregator.PublishOnUIThread(new SwitchToSafeYourDataEvent());
        }
        #endregion
    }
}
