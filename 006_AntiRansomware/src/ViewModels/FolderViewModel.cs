/*
 * Presents one monitored folder as a row: a display name, the folder's full path, a folder-type
 * icon and an eye icon showing whether the folder is watched. The constructor only stores state;
 * Initialize fills the display properties and subscribes to the event aggregator, and Dispose
 * unsubscribes again. Delete-mode, pause and language events change the shared flags and then
 * recompute the eye icon or the name. Clicks on the eye or on the delete button become events that
 * carry the folder's full path, for other handlers to act on.
 */
using System;
using Caliburn.Micro;
using AntiRansomware.Events;
using AntiRansomware.Model;
using System.Windows.Media;
using System.Drawing;
using AbCommons.ViewModels;
using AntiRansomware.Helper;
using System.Windows;

namespace AntiRansomware.ViewModels
{
    public class FolderViewModel : BaseViewModel,
                                 IHandle<GoInDeleteModeEvent>,
                                 IHandle<LeaveDeleteModeEvent>,
                                 IHandle<PauseWatchEvent>,
                                 IHandle<PauseUntilRestartEvent>,
                                 IHandle<ContinueWatchEvent>,
                                 IHandle<AppLanguageChangedEvent>,
                                 IDisposable
    {
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Source of the folder's name, path, type and its watch, deactivate and delete
        /// permissions; WatchActive is read afresh each time the eye icon is computed.
        /// </summary>
        private readonly DisplayFolder _displayFolder;
        private string _folderName;
        private string _folderFullName;
        private ImageSource _folderIcon;
        private ImageSource _watchIcon;
        private bool _deleteModeActive;
        private bool _watcherPaused;
        /// <summary>
        /// Fixed at construction; nothing in this class updates it, so it keeps the value the
        /// creator passed in.
        /// </summary>
        private bool _maxNumberOfMonitoredDirectorysReached;

        public FolderViewModel(IEventAggregator eventAggregator,
                               DisplayFolder displayFolder,
                               bool watcherPaused,
                               bool maxNumberOfMonitoredDirectorysReached,
                               bool deleteModeActive)
        {
            _eventAggregator = eventAggregator;
            _displayFolder = displayFolder;
            _watcherPaused = watcherPaused;
            _maxNumberOfMonitoredDirectorysReached = maxNumberOfMonitoredDirectorysReached;
            _deleteModeActive = deleteModeActive;
        }

        /// <summary>
        /// Must run before the row is shown, because the display properties stay empty until then.
        /// Subscribing comes last, so the handlers below only start receiving events once the name
        /// and both icons are set.
        /// </summary>
        public void Initialize()
        {
            SetFolderName();
            FolderFullName = _displayFolder.FullName;
            FolderIcon = GetFolderIcon(_displayFolder.Icon);
            SetWatchIcon();
            _eventAggregator.Subscribe(this);
        }

        /// <summary>
        /// The four known folder types get a localised name, looked up by key in the application
        /// resources, which is why a language change calls this again. Every other folder shows its
        /// own Name unchanged. Each key must exist in the resources.
        /// </summary>
        private void SetFolderName()
        {
            switch(_displayFolder.Icon)
            {
                case FolderIconsEnum.Music:
                    FolderName = Application.Current.Resources["AntiRansomware.MonitoringDirectorysProvider.Music"].ToString();
                    break;
                case FolderIconsEnum.Pictures:
                    FolderName = Application.Current.Resources["AntiRansomware.MonitoringDirectorysProvider.Pictures"].ToString();
                    break;
                case FolderIconsEnum.Documents:
                    FolderName = Application.Current.Resources["AntiRansomware.MonitoringDirectorysProvider.Documents"].ToString();
                    break;
                case FolderIconsEnum.Videos:
                    FolderName = Application.Current.Resources["AntiRansomware.MonitoringDirectorysProvider.Videos"].ToString();
                    break;
                default:
                    FolderName = _displayFolder.Name;
                    break;
            }
        }

        /// <summary>
        /// Picks the bitmap for the folder type and converts it for WPF; anything other than the
        /// four known types falls back to the generic folder image. Only Initialize calls this, so
        /// no event refreshes the folder icon.
        /// </summary>
        private ImageSource GetFolderIcon(FolderIconsEnum folderIconsEnum)
        {
            switch (folderIconsEnum)
            {
                case FolderIconsEnum.Music:
                    return Properties.Resources.music.ToImageSource();
                case FolderIconsEnum.Pictures:
                    return Properties.Resources.picture.ToImageSource();
                case FolderIconsEnum.Documents:
                    return Properties.Resources.document.ToImageSource();
                case FolderIconsEnum.Videos:
                    return Properties.Resources.videos.ToImageSource();
                default:
                    return Properties.Resources.folder.ToImageSource();
            }
        }

        /// <summary>
        /// The checks run in priority order. A folder that is not watched while the
        /// monitored-folder limit is reached shows a closed grey eye, and a folder that cannot be
        /// deactivated shows an open grey eye. Otherwise the eye is open when the folder is watched
        /// and closed when it is not. It is grey in delete mode, orange while the watcher is paused
        /// and green otherwise. For example, WatchActive true, delete mode off and paused gives the
        /// open orange eye.
        /// </summary>
        private void SetWatchIcon()
        {
            Icon icon;
            if (_maxNumberOfMonitoredDirectorysReached && !_displayFolder.WatchActive)
            {
                icon = Properties.Resources.eyeClosedGrey;
            }
            else if (!_displayFolder.CanBeDeactivated)
            {
                icon = Properties.Resources.eyeGrey;
            }
            else if (_displayFolder.WatchActive)
            {
                if (DeleteModeActive)
                {
                    icon = Properties.Resources.eyeGrey;
                } 
                else if(_watcherPaused)
                {
                    icon = Properties.Resources.eyeOrange;
                }
                else
                {
                    icon = Properties.Resources.eyeGreen;
                }
            }
            else
            {
                if (DeleteModeActive)
                {
                    icon = Properties.Resources.eyeClosedGrey;
                }
                else if (_watcherPaused)
                {
                    icon = Properties.Resources.eyeClosedOrange;
                }
                else
                {
                    icon = Properties.Resources.eyeClosedGreen;
                }
            }

            WatchIcon = icon.ToImageSource();
        }

        /// <summary>
        /// Computed, so it has no setter; the DeleteModeActive setter raises its change
        /// notification.
        /// </summary>
        public bool ShowDeleteButton
        {
            get
            {
                return DeleteModeActive && _displayFolder.CanBeDeleted;
            }
        }

        public string FolderName
        {
            get
            {
                return _folderName;
            }
            set
            {
                _folderName = value;
                InvokePropertyChanged("FolderName");
            }
        }

        public string FolderFullName
        {
            get
            {
                return _folderFullName;
            }
            set
            {
                _folderFullName = value;
                InvokePropertyChanged("FolderFullName");
            }
        }

        public ImageSource FolderIcon
        {
            get
            {
                return _folderIcon;
            }
            set
            {
                _folderIcon = value;
                InvokePropertyChanged("FolderIcon");
            }
        }

        public ImageSource WatchIcon
        {
            get
            {
                return _watchIcon;
            }
            set
            {
                _watchIcon = value;
                InvokePropertyChanged("WatchIcon");
            }
        }

        /// <summary>
        /// The setter notifies ShowDeleteButton, which depends on this flag, rather than this
        /// property's own name. The delete-mode handlers call SetWatchIcon afterwards because the
        /// eye colour depends on the flag too.
        /// </summary>
        public bool DeleteModeActive
        {
            get
            {
                return _deleteModeActive;
            }
            set
            {
                _deleteModeActive = value;
                InvokePropertyChanged("ShowDeleteButton");
            }
        }

        /// <summary>
        /// In delete mode the eye does nothing. A folder that cannot be deactivated only publishes
        /// ShowTrailFunctionLimitationDialogEvent, in delete mode as well. Otherwise the eye asks
        /// for watching to be switched to the opposite of WatchActive by publishing the path; the
        /// folder's state and icon are not changed here.
        /// </summary>
        public void EyeClick()
        {
            if (DeleteModeActive || !_displayFolder.CanBeDeactivated)
            {
                if (!_displayFolder.CanBeDeactivated)
                {
                    _eventAggregator.PublishOnUIThread(new ShowTrailFunctionLimitationDialogEvent());
                }
                return;
            }
            
            if (_displayFolder.WatchActive)
            {
                _eventAggregator.PublishOnUIThread(new DeactivateMonitoringOnDirectoryEvent(_displayFolder.FullName));
            }
            else
            {
                _eventAggregator.PublishOnUIThread(new ActivateMonitoringOnDirectoryEvent(_displayFolder.FullName));
            }
        }

        public void DeleteClick()
        {
            _eventAggregator.PublishOnUIThread(new DeleteDirectoryFromMonitoringEvent(_displayFolder.FullName));
        }

        public void Handle(GoInDeleteModeEvent message)
        {
            DeleteModeActive = true;
            SetWatchIcon();
        }

        public void Handle(LeaveDeleteModeEvent message)
        {
            DeleteModeActive = false;
            SetWatchIcon();
        }

        public void Dispose()
        {
            _eventAggregator.Unsubscribe(this);
        }

        /// <summary>
        /// A timed pause and a pause until restart, handled below, have the same effect here; only
        /// ContinueWatchEvent clears the flag.
        /// </summary>
        public void Handle(PauseWatchEvent message)
        {
            _watcherPaused = true;
            SetWatchIcon();
        }

        public void Handle(ContinueWatchEvent message)
        {
            _watcherPaused = false;
            SetWatchIcon();
        }

        public void Handle(PauseUntilRestartEvent message)
        {
            _watcherPaused = true;
            SetWatchIcon();
        }

        /// <summary>
        /// Only the name depends on the language; the icons are left as they are.
        /// </summary>
        public void Handle(AppLanguageChangedEvent message)
        {
            SetFolderName();
        }
    }
}
