/*
 * Holds which of the four main tabs is selected (directories, explanation, exceptions, settings)
 * and publishes an event when the selection changes. Each click handler first checks its own flag,
 * so clicking the active tab does nothing. Otherwise it sets exactly one flag true and then
 * publishes the matching activation event. The exceptions tab publishes
 * ActivateWhitelistViewEvent, so its event name differs from the tab name. Initialise selects
 * directories without publishing and subscribes; Dispose unsubscribes.
 */
using AbCommons.ViewModels;
using AntiRansomware.Events;
using Caliburn.Micro;
using System;

namespace AntiRansomware.ViewModels
{
    public class ViewSwitchViewModel : BaseViewModel, IDisposable
    {
        #region Fields and Properties
        private bool _settingsActive;
        private bool _directoriesActive;
        private bool _explanationActive;
        private bool _exceptionsActive;

        private readonly IEventAggregator _eventAggregator;

        public ViewSwitchViewModel(IEventAggregator eventAggregator)
        {
            this._eventAggregator = eventAggregator;
        }

        #region Properties
        public bool SettingsActive
        {
            get
            {
                return this._settingsActive;
            }
            set
            {
                this._settingsActive = value;
                this.InvokePropertyChanged(nameof(SettingsActive));
            }
        }

        public bool ExceptionsActive
        {
            get
            {
                return this._exceptionsActive;
            }
            set
            {
                this._exceptionsActive = value;
                this.InvokePropertyChanged(nameof(ExceptionsActive));
            }
        }

        public bool DirectoriesActive
        {
            get
            {
                return this._directoriesActive;
            }
            set
            {
                this._directoriesActive = value;
                this.InvokePropertyChanged(nameof(DirectoriesActive));
            }
        }

        public bool ExplanationActive
        {
            get
            {
                return this._explanationActive;
            }
            set
            {
                this._explanationActive = value;
                this.InvokePropertyChanged(nameof(ExplanationActive));
            }
        }
        #endregion
        #endregion

        #region Entry/Init
        /// <summary>
        /// Directories is the default tab, also when Initialise runs again.
        /// </summary>
        public void Initialise()
        {
            // Only the flags are reset; no ActivateDirectorieViewEvent is published for this
            // default.
            this.DirectoriesActive = true;
            this.SettingsActive = false;
            this.ExplanationActive = false;
            this.ExceptionsActive = false;

            this._eventAggregator.Subscribe(this);
        }

        public void Dispose()
        {
            this._eventAggregator.Unsubscribe(this);
        }
        #endregion

        #region DynamicButtons
        public void DirectoriesClick()
        {
            // The guard makes a repeated click do nothing: no notifications and no event.
            if (!this.DirectoriesActive)
            {
                // The flags change before publishing, so any handler reading this view model
                // already sees the new tab selected.
                this.DirectoriesActive = true;
                this.SettingsActive = false;
                this.ExplanationActive = false;
                this.ExceptionsActive = false;

                this._eventAggregator.PublishOnUIThread(new ActivateDirectorieViewEvent());
            }
        }

        public void ExplanationClick()
        {
            if (!this.ExplanationActive)
            {
                this.DirectoriesActive = false;
                this.SettingsActive = false;
                this.ExplanationActive = true;
                this.ExceptionsActive = false;

                this._eventAggregator.PublishOnUIThread(new ActivateExplanationViewEvent());
            }
        }

        public void ExceptionsClick()
        {
            if (!this.ExceptionsActive)
            {
                this.DirectoriesActive = false;
                this.SettingsActive = false;
                this.ExplanationActive = false;
                this.ExceptionsActive = true;

                // The exceptions tab maps to the whitelist view event.
                this._eventAggregator.PublishOnUIThread(new ActivateWhitelistViewEvent());
            }
        }

        public void SettingsClick()
        {
            // Same guard and one-true-flag pattern as the other tabs. Adding a tab means clearing
            // its new flag in every handler and in Initialise.
            if (!this.SettingsActive)
            {
                this.DirectoriesActive = false;
                this.SettingsActive = true;
                this.ExplanationActive = false;
                this.ExceptionsActive = false;

                this._eventAggregator.PublishOnUIThread(new ActivateSettingsViewEvent());
            }
        }
        #endregion
    }
}
