/*
 * Backs an explanation page whose single action, SwitchToWhatCanIDo, publishes
 * SwitchToWhatCanIDoEvent on the UI thread for another subscriber to act on. Initialise subscribes
 * it to the aggregator and Dispose unsubscribes it; the class handles no events itself.
 */
using AbCommons.ViewModels;
using AntiRansomware.Events;
using Caliburn.Micro;
using System;

namespace AntiRansomware.ViewModels
{
    public class WhySafeModeViewModel : BaseViewModel, IDisposable
    {
        #region Fields and Properties
        private readonly IEventAggregator _eventAggregator;
        public WhySafeModeViewModel(IEventAggregator eventAggregator)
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

        #region ButtonMethods
        public void SwitchToWhatCanIDo()
        {
            this._eventAggregator.PublishOnUIThread(new SwitchToWhatCanIDoEvent());
        }
        #endregion
    }
}
