/*
 * Backs the screen shown after a suspected attack. Initialise sets NoInfectedFile from whether the
 * last changed file recorded in settings still exists. OpenLink and OpenSafeDirectory each stamp
 * LastIncident with the current time and save settings, then open the address or the folder of
 * that file. SwitchToNormalMode only publishes a UI-thread event.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using AbCommons.ViewModels;
using AntiRansomware.Events;
using Caliburn.Micro;

namespace AntiRansomware.ViewModels
{
    public class IdentifyRansomwareViewModel : BaseViewModel, IDisposable
    {
        private readonly IEventAggregator _eventAggregator;

        private bool _noInfectedFile;

        public bool NoInfectedFile
        {
            get { return _noInfectedFile; }
            set
            {
                _noInfectedFile = value;
                InvokePropertyChanged("NoInfectedFile");
            }
        }

        public IdentifyRansomwareViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        internal void Initialise()
        {
            _eventAggregator.Subscribe(this);
            NoInfectedFile = true;
            // The flag becomes false only when the path is not blank and the file exists, so a
            // deleted file leaves it true. The blank check runs first, so FileInfo never receives
            // an empty path here.
            if (!string.IsNullOrWhiteSpace(App.Settings.LastChangedFile) && new FileInfo(App.Settings.LastChangedFile).Exists)
            {
                NoInfectedFile = false;
            }
        }

        public void Dispose()
        {
            _eventAggregator.Unsubscribe(this);
        }

        public void SwitchToNormalMode()
        {
            _eventAggregator.PublishOnUIThread(new SwitchToWindowsRuntimeNormalModeEvent());
        }

        public void OpenLink()
        {
            App.Settings.LastIncident = DateTime.Now;
            App.Settings.Save();
            System.Diagnostics.Process.Start("www.NoMoreRansom.org");
        }

        public void OpenSafeDirectory()
        {
            App.Settings.LastIncident = DateTime.Now;
            App.Settings.Save();
            // The folder to open is the DirectoryName of the stored path.
            var  file = new FileInfo(App.Settings.LastChangedFile);
            System.Diagnostics.Process.Start(file.DirectoryName);
        }
    }
}
