/*
 * Tracks which of the three settings pages, program, general or support, is selected, and
 * announces each selection. Each click publishes the matching activation event and then sets all
 * three flags, so exactly one stays true for the view to bind to. Initialise selects the program
 * page without publishing any event. Clicks have no guard, so clicking the page already shown
 * publishes its event again and raises all three notifications.
 */
using AbCommons.ViewModels;
using AntiRansomware.Events;
using Caliburn.Micro;
using System;

namespace AntiRansomware.ViewModels
{
    public class SettingsSwitchViewModel : BaseViewModel, IDisposable
    {
        #region Fields and Properties
        private bool _programSettingsActive;
        private bool _generalSettingsActive;
        private bool _supportSettingsActive;

        private readonly IEventAggregator _eventAggregator;

        public SettingsSwitchViewModel(IEventAggregator eventAggregator)
        {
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
            // The program page is the default every time Initialise runs, and no activation event
            // is sent for it.
            this.ProgramSettingsActive = true;
            this.GeneralSettingsActive = false;
            this.SupportSettingsActive = false;
        }
        #endregion

        #region Properties
        public bool ProgramSettingsActive
        {
            get
            {
                return this._programSettingsActive;
            }
            set
            {
                this._programSettingsActive = value;
                this.InvokePropertyChanged(nameof(ProgramSettingsActive));
            }
        }

        public bool GeneralSettingsActive
        {
            get
            {
                return this._generalSettingsActive;
            }
            set
            {
                this._generalSettingsActive = value;
                this.InvokePropertyChanged(nameof(GeneralSettingsActive));
            }
        }

        public bool SupportSettingsActive
        {
            get
            {
                return this._supportSettingsActive;
            }
            set
            {
                this._supportSettingsActive = value;
                this.InvokePropertyChanged(nameof(SupportSettingsActive));
            }
        }
        #endregion

        #region ButtonMethods
        public void SupportClick()
        {
            // There is no check for an already active page, so a repeated click publishes again.
            this._eventAggregator.PublishOnUIThread(new ActivateSupportSettingsViewEvent());

            // All three flags are written on every click, which keeps exactly one of them true.
            this.ProgramSettingsActive = false;
            this.GeneralSettingsActive = false;
            this.SupportSettingsActive = true;
        }

        public void GeneralClick()
        {
            this._eventAggregator.PublishOnUIThread(new ActivateGeneralSettingsViewEvent());

            // A new page would need its own flag cleared in every click handler and in Initialise
            // to keep the one-true rule.
            this.ProgramSettingsActive = false;
            this.GeneralSettingsActive = true;
            this.SupportSettingsActive = false;
        }

        public void ProgramClick()
        {
            this._eventAggregator.PublishOnUIThread(new ActivateProgramSettingsViewEvent());

            this.ProgramSettingsActive = true;
            this.GeneralSettingsActive = false;
            this.SupportSettingsActive = false;
        }

        #endregion
    }
}
