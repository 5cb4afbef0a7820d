/*
 * Shows the process whitelist and lets the user add executables to it. Each WhiteListChangedEvent
 * rebuilds the whole list from WhiteListService, wrapping each process in a
 * WhiteListProcessListItem that receives the aggregator, and refreshes the Obbebex whitelist
 * version text. Adding a process goes through a file dialog and only publishes
 * AddToWhitelistEvent; the list itself changes only when a later WhiteListChangedEvent arrives.
 * The notification checkbox reads and writes App.Settings directly.
 */
using AbCommons.ViewModels;
using AntiRansomware.Events;
using AntiRansomware.Model;
using AntiRansomware.Service;
using Caliburn.Micro;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace AntiRansomware.ViewModels
{
    public class WhitelistProcessListViewModel : BaseViewModel, IDisposable, IHandle<WhiteListChangedEvent>
    {
        #region Fields and Properties
        private readonly IEventAggregator _eventAggregator;
        private readonly WhiteListService _whiteListService;
        /// <summary>
        /// Stays null until the first WhiteListChangedEvent, because Initialise only subscribes and
        /// loads nothing.
        /// </summary>
        private List<WhiteListProcessListItem> _listViewWhiteListProcess;
        private string _obbebexWhitelistVersion;

        public WhitelistProcessListViewModel(IEventAggregator eventAggregator, WhiteListService whiteListService)
        {
            this._eventAggregator = eventAggregator;
            this._whiteListService = whiteListService;
        }

        public bool CheckBoxShowWhitelistCheck
        {
            get
            {
                return App.Settings.ShowWhitelistCheckNotification;
            }
            set
            {
                App.Settings.ShowWhitelistCheckNotification = value;
                // Each toggle is saved to the settings at once.
                App.Settings.Save();
                InvokePropertyChanged(nameof(CheckBoxShowWhitelistCheck));
            }
        }
        #endregion

        #region Entry/Init
        internal void Initialise()
        {
            this._eventAggregator.Subscribe(this);
        }

        public void Dispose()
        {
            this._eventAggregator.Unsubscribe(this);
        }
        #endregion

        #region Eventhandling
        public void Handle(WhiteListChangedEvent message)
        {
            // A new list replaces the old one so that the property setter raises the change
            // notification.
            this.ListViewWhiteListProcess = _whiteListService.GetAllWhitelistProcesses().Select(process => new WhiteListProcessListItem(process, this._eventAggregator)).ToList();
            this.ObbebexWhitelistVersion = this._whiteListService.GetObbebexWhitelistVersion().ToString();
        }
        #endregion

        #region Properties
        public List<WhiteListProcessListItem> ListViewWhiteListProcess
        {
            get
            {
                return _listViewWhiteListProcess;
            }
            set
            {
                this._listViewWhiteListProcess = value;
                this.InvokePropertyChanged(nameof(ListViewWhiteListProcess));
            }
        }
        #endregion

        #region Buttons
        public void AddException()
        {
            using (var openFileDialog = new OpenFileDialog())
            {
                // The filter lists only .exe files in the dialog.
                openFileDialog.Filter = "Executables (*.exe)|*.exe";
                // Cancelling or closing the dialog publishes nothing, and the using block disposes
                // the dialog either way.
                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    this._eventAggregator.PublishOnUIThread(new AddToWhitelistEvent(openFileDialog.FileName));
                }
            }
        }
        #endregion

        #region Helper
        public string ObbebexWhitelistVersion
        {
            get
            {
                return this._obbebexWhitelistVersion;
            }
            set
            {
                this._obbebexWhitelistVersion = value;
                this.InvokePropertyChanged(nameof(ObbebexWhitelistVersion));
            }
        }
        #endregion
    }
}
