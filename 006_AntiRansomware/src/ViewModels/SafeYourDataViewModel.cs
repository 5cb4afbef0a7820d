/*
 * Offers one action, which publishes a UI-thread request to switch to the changed-files view.
 * Initialise subscribes it to the aggregator and Dispose unsubscribes it, but it implements no
 * IHandle interface, so it receives no messages. The aliases make Application and the MessageBox
 * names refer to the WPF types.
 */
using System;
using System.Windows.Forms;
using AbCommons.ViewModels;
using AntiRansomware.Events;
using Caliburn.Micro;
using Application = System.Windows.Application;
using MessageBox = System.Windows.MessageBox;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxResult = System.Windows.MessageBoxResult;

namespace AntiRansomware.ViewModels
{
    public class SafeYourDataViewModel : BaseViewModel, IDisposable
    {
        private readonly IEventAggregator _eventAggregator;

        public SafeYourDataViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        internal void Initialise()
        {
            _eventAggregator.Subscribe(this);
        }

        public void Dispose()
        {
            _eventAggregator.Unsubscribe(this);
        }

        public void SwitchToLastChangedFiles()
        {
            _eventAggregator.PublishOnUIThread(new SwitchToChangedFilesEvent());
        }
    }
}
