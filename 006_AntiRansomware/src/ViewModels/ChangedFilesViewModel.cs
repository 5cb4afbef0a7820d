/*
 * Shows the files changed in the last few minutes. Initialise subscribes to the aggregator, sets
 * IsLoading and publishes a background-thread request for recently changed files. The answer
 * arrives through Handle(LastChangedFilesListChangeEvent), which replaces the list and clears
 * IsLoading. The remaining actions only publish UI-thread events to switch modes or open the
 * selected file, and Dispose unsubscribes.
 */
using System.Collections.Generic;
using AbCommons.ViewModels;
using AntiRansomware.Events;
using System;
using Caliburn.Micro;

namespace AntiRansomware.ViewModels
{
    public class ChangedFilesViewModel : BaseViewModel, IDisposable, IHandle<LastChangedFilesListChangeEvent>
    {
        private readonly IEventAggregator _eventAggregator;

        private List<string> _listBoxChangedFiles;

        private string _selectedListBoxChangedFiles;
        private bool _isLoading;

        public ChangedFilesViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        public List<string> ListBoxChangedFiles
        {
            get { return _listBoxChangedFiles; }
            set
            {
                _listBoxChangedFiles = value;
                InvokePropertyChanged("ListBoxChangedFiles");
            }
        }

        public string SelectedListBoxChangedFiles
        {
            get { return _selectedListBoxChangedFiles; }
            set
            {
                _selectedListBoxChangedFiles = value;
                InvokePropertyChanged("SelectedListBoxChangedFiles");
            }
        }

        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                _isLoading = value;
                InvokePropertyChanged("IsLoading");
            }
        }

        internal void Initialise()
        {
            // Subscribe before LastChanged so this instance is already listening when the reply
            // event is published.
            _eventAggregator.Subscribe(this);
            // Set before the request so the view shows loading until Handle runs.
            IsLoading = true;
            LastChanged();
        }

        public void Dispose()
        {
            _eventAggregator.Unsubscribe(this);
        }

        public void SwitchToNormalMode()
        {
            _eventAggregator.PublishOnUIThread(new SwitchToWindowsRuntimeNormalModeEvent());
        }

        public void SwitchToIdentifyRansomware()
        {
            _eventAggregator.PublishOnUIThread(new SwitchToIdentifyRansomwareEvent());
        }

        public void LastChanged()
        {
            // The cutoff is now minus three minutes; a request made at 10:05 asks for files
            // changed since 10:02.
            _eventAggregator.PublishOnBackgroundThread(new GetLastChangedFilesListEvent(DateTime.Now.AddMinutes(-3)));
        }

        public void ChangeFileClick()
        {
            // If nothing is selected, the event carries null.
            _eventAggregator.PublishOnUIThread(new OpenChangedFileEvent(SelectedListBoxChangedFiles));
        }


        public void Handle(LastChangedFilesListChangeEvent message)
        {
            // The whole list is swapped, so the view refreshes through this property's change
            // notification rather than through item changes.
            ListBoxChangedFiles = message.LastChangedFiles;
            IsLoading = false;
        }
    }
}
