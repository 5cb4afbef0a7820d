/*
 * Supplies the status screen texts: whether protection is active or paused, and how many days have
 * passed since the last incident. Pause, pause-until-restart and continue events flip
 * WatcherPaused and the state label. A language change reloads both labels from the application
 * resources so they follow the new language. Texts are looked up by key in
 * Application.Current.Resources every time and never cached. Initialise subscribes and sets the
 * protected state; Dispose unsubscribes.
 */
using AbCommons.ViewModels;
using AbDefault;
using AntiRansomware.Events;
using AntiRansomware.Model;
using Caliburn.Micro;
using System;
using System.Windows;

namespace AntiRansomware.ViewModels
{
    public class ScanningViewModel : BaseViewModel, IDisposable, IHandle<ContinueWatchEvent>, IHandle<PauseWatchEvent>, IHandle<PauseUntilRestartEvent>, IHandle<AppLanguageChangedEvent>
    {
        #region Fields and Properties
        /// <summary>
        /// Kept so that a language change can pick the matching state text again.
        /// </summary>
        private bool _watcherPaused = false;
        private string _labelIncidentFree;
        private string _labelState;
        private LanvenexLogoViewModel _lanvenexLogoView;

        private readonly IEventAggregator _eventAggregator;

        public ScanningViewModel(IEventAggregator eventAggregator, LanvenexLogoViewModel lanvenexLogoViewModel)
        {
            // The logo subview is assigned only when the feature flag is set. Otherwise
            // LanvenexLogoView stays null, so bindings to it must tolerate null.
            if (((ARFeatures)AbstractApplication.AppInformation.Features).LanvenexLogo)
                this.LanvenexLogoView = lanvenexLogoViewModel;

            this._eventAggregator = eventAggregator;
        }

        public void Dispose()
        {
            this._eventAggregator.Unsubscribe(this);
        }
        #endregion

        #region Entry/Init
        public void Initialise()
        {
            this._eventAggregator.Subscribe(this);
            // Always starts as not paused and protected, whatever the state was before this call.
            this.WatcherPaused = false;
            // The day count is Days of today's date minus App.Settings.LastIncident, which drops
            // any part day. An incident at midnight seven days ago gives 7; one at 15:00 seven
            // days ago gives 6 days 9 hours, so 6.
            this.LabelIncidentFree = string.Format(Application.Current.Resources["AntiRansomware.ScanningViewModel.YouAreSave"].ToString(), (DateTime.Now.Date - App.Settings.LastIncident).Days);
            this.LabelState = Application.Current.Resources["AntiRansomware.ScanningViewModel.Protected"].ToString();
        }
        #endregion

        #region Eventhandling
        public void Handle(ContinueWatchEvent message)
        {
            this.WatcherPaused = false;
            this.LabelState = Application.Current.Resources["AntiRansomware.ScanningViewModel.Protected"].ToString();
        }

        public void Handle(PauseWatchEvent message)
        {
            this.WatcherPaused = true;
            // Sets the same flag and text as PauseUntilRestartEvent, so the two kinds of pause
            // look identical here.
            this.LabelState = Application.Current.Resources["AntiRansomware.ScanningViewModel.Paused"].ToString();
        }

        public void Handle(PauseUntilRestartEvent message)
        {
            this.WatcherPaused = true;
            this.LabelState = Application.Current.Resources["AntiRansomware.ScanningViewModel.Paused"].ToString();
        }

        public void Handle(AppLanguageChangedEvent message)
        {
            // Chooses the state text from the stored flag, because the label itself still holds
            // text in the old language.
            if (this.WatcherPaused)
            {
                this.LabelState = Application.Current.Resources["AntiRansomware.ScanningViewModel.Paused"].ToString();
            }
            else
            {
                this.LabelState = Application.Current.Resources["AntiRansomware.ScanningViewModel.Protected"].ToString();
            }

            // Recomputes the day count as well, so it also catches a change of date since
            // Initialise.
            this.LabelIncidentFree = string.Format(Application.Current.Resources["AntiRansomware.ScanningViewModel.YouAreSave"].ToString(), (DateTime.Now.Date - App.Settings.LastIncident).Days);
        }
        #endregion

        #region Subviews
        public LanvenexLogoViewModel LanvenexLogoView
        {
            get { return _lanvenexLogoView; }
            set
            {
                _lanvenexLogoView = value;
                InvokePropertyChanged(nameof(LanvenexLogoView));
            }
        }
        #endregion

        #region Properties
        public bool WatcherPaused
        {
            get { return this._watcherPaused; }
            set
            {
                this._watcherPaused = value;
                this.InvokePropertyChanged(nameof(WatcherPaused));
            }
        }

        public string LabelState
        {
            get
            {
                return this._labelState;
            }
            set
            {
                this._labelState = value;
                this.InvokePropertyChanged(nameof(LabelState));
            }
        }

        public string LabelIncidentFree
        {
            get
            {
                return this._labelIncidentFree;
            }
            set
            {
                this._labelIncidentFree = value;
                this.InvokePropertyChanged(nameof(LabelIncidentFree));
            }
        }
        #endregion     
    }
}
