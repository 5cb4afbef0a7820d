/*
 * Builds the list of monitored folders and drives the delete mode used to remove them. It caches
 * two things from events, whether watching is paused and whether the folder limit is reached, and
 * copies them into each FolderViewModel when MonitoredDirectorysChangedEvent arrives. So a change
 * in pause or limit state only reaches the items after the next rebuild. The buttons publish
 * events for adding folders and for entering or leaving delete mode. Initialise must run before
 * any of this, since it subscribes; Dispose unsubscribes.
 */
using AbCommons.ViewModels;
using AntiRansomware.Events;
using AntiRansomware.Service;
using Caliburn.Micro;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AntiRansomware.ViewModels
{
    public class FolderListViewModel : BaseViewModel, IDisposable, IHandle<MonitoredDirectorysChangedEvent>, IHandle<PauseWatchEvent>, IHandle<PauseUntilRestartEvent>, IHandle<MaxNumberOfMonitoredDirectorysEvent>, IHandle<ContinueWatchEvent>
    {
        #region Fields and Properties
        /// <summary>
        /// Stays null until the first MonitoredDirectorysChangedEvent. Each rebuild replaces the
        /// whole list rather than editing it.
        /// </summary>
        private List<FolderViewModel> _monitoredDirectorys;

        private readonly IEventAggregator _eventAggregator;

        private readonly MonitoredDirectoryService _monitoredDirectoryService;

        private FolderViewModel _monitoredDirectorysSelectedItem = null;
        private bool _deleteModeActive = false;
        /// <summary>
        /// Set by the pause and pause-until-restart events and cleared by the continue event. It is
        /// read only when folder view models are created.
        /// </summary>
        private bool _watcherPaused = false;
        /// <summary>
        /// Overwritten both by MaxNumberOfMonitoredDirectorysEvent and by the service's value at
        /// each rebuild.
        /// </summary>
        private bool _maxNumberOfMonitoredDirectorysReached = false;

        public FolderListViewModel(IEventAggregator eventAggregator, MonitoredDirectoryService monitoredDirectoryService)
        {
            this._eventAggregator = eventAggregator;
            this._monitoredDirectoryService = monitoredDirectoryService;
        }
        #endregion

        #region Entry/Init
        public void Initialise()
        {
            // Resets to non-delete, non-paused state through the fields, so no property-change
            // notifications are raised here.
            this._deleteModeActive = false;
            this._watcherPaused = false;

            this._eventAggregator.Subscribe(this);
        }

        public void Dispose()
        {
            this._eventAggregator.Unsubscribe(this);
        }
        #endregion

        #region Properties
        public bool DeleteModeActive
        {
            get
            {
                return this._deleteModeActive;
            }
            set
            {
                this._deleteModeActive = value;
                this.InvokePropertyChanged(nameof(DeleteModeActive));
            }
        }

        public List<FolderViewModel> MonitoredDirectorys
        {
            get
            {
                return this._monitoredDirectorys;
            }
            set
            {
                this._monitoredDirectorys = value;
                this.InvokePropertyChanged(nameof(MonitoredDirectorys));
            }
        }

        public FolderViewModel MonitoredDirectorysSelectedItem
        {
            get
            {
                return this._monitoredDirectorysSelectedItem;
            }
            set
            {
                this._monitoredDirectorysSelectedItem = value;
                this.InvokePropertyChanged(nameof(MonitoredDirectorysSelectedItem));
            }
        }
        #endregion

        #region Eventhandling
        public void Handle(MonitoredDirectorysChangedEvent message)
        {
            var folderViewModels = new List<FolderViewModel>();

            // Takes the limit flag straight from the service, so an older value from an event does
            // not carry into the new items.
            this._maxNumberOfMonitoredDirectorysReached = _monitoredDirectoryService.MaxNumberOfMonitoredDirectorysReached;

            // Active folders come first, because true sorts above false in descending order, and
            // then folders go by name. For example, active B, inactive A, active A become active
            // A, active B, inactive A.
            _monitoredDirectoryService.DisplayFolders.OrderByDescending(df => df.WatchActive).ThenBy(df => df.Name).ToList().ForEach(f =>
            {
                folderViewModels.Add(new FolderViewModel(_eventAggregator, f, _watcherPaused, _maxNumberOfMonitoredDirectorysReached, _deleteModeActive));
            });

            // Initialize runs on every item only after all of them are built, and before the list
            // is handed to the view.
            folderViewModels.ForEach(f =>
            {
                f.Initialize();
            });

            // Assigning a new list through the property raises the change notification; changing
            // the old list in place would not.
            MonitoredDirectorys = folderViewModels;
        }

        public void Handle(PauseWatchEvent message)
        {
            this._watcherPaused = true;
        }

        public void Handle(ContinueWatchEvent message)
        {
            this._watcherPaused = false;
        }

        public void Handle(PauseUntilRestartEvent message)
        {
            this._watcherPaused = true;
        }

        public void Handle(MaxNumberOfMonitoredDirectorysEvent message)
        {
            this._maxNumberOfMonitoredDirectorysReached = message.MaxNumberReached;
        }
        #endregion

        #region ButtonMethods
        public void AddDirectory()
        {
            this._eventAggregator.PublishOnUIThread(new AddDirectoryToMonitoringEvent());
        }

        public void DeleteDirectory()
        {
            // Sets this view model's flag and announces delete mode. Items built by later rebuilds
            // also receive the flag.
            this.DeleteModeActive = true;
            this._eventAggregator.PublishOnUIThread(new GoInDeleteModeEvent());
        }

        public void FinaliseButton()
        {
            this.DeleteModeActive = false;
            // Same as AbortButton, except that LeaveDeleteModeEvent carries true instead of false,
            // so subscribers can tell finishing from aborting.
            this._eventAggregator.PublishOnUIThread(new LeaveDeleteModeEvent(true));
        }

        public void AbortButton()
        {
            this.DeleteModeActive = false;
            this._eventAggregator.PublishOnUIThread(new LeaveDeleteModeEvent(false));
        }
        #endregion
    }
}
