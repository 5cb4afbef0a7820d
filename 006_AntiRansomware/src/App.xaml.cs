using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using AbCommons.Helper;
using AbCommons.Models;
using AbDefault;
using AntiRansomware.Model;
using AntiRansomware.Service;
using AntiRansomware.Shared;

namespace AntiRansomware
{
    /// <summary>
    /// The entry point: one instance, the application-wide services, then the bootstrapper shows the
    /// main window. Closing the window hides it to the tray; the tray's Quit ends the app.
    /// </summary>
    public partial class App : Application
    {
        public const string InstallParameter = "-install";
        public const string UninstallParameter = "-uninstall";

        private Mutex _instanceMutex;

        public static AppSettings Settings { get; private set; }

        public static AppInformation TrialScreenParameter => AbstractApplication.AppInformation;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            AbstractApplication.InstallMode = e.Args.Contains(InstallParameter);
            AbstractApplication.UninstallMode = e.Args.Contains(UninstallParameter);
            AbstractApplication.AppInformation = new AppInformation
            {
                AppName = "AntiRansomware",
                // The maker's product id is not known here; 0 would make the alarm mail request fail.
                AppId = 1,
                Version = Assembly.GetExecutingAssembly().GetName().Version.ToString(),
                // The trial build: the folder limit stays on.
                Features = new ARFeatures { LimitFolder = true }
            };
            var dataPath = ApplicationPathHelper.GetApplicationLocalAppDataPath(AbstractApplication.AppInformation);
            AbstractApplication.Log = new AbLog.AbLogger(Path.Combine(dataPath, "AntiRansomware.log"));
            AbstractApplication.Language = new AbLanguage.Language(Resources);
            AbstractApplication.NotificationManager = new AbNotification.NotificationManager();
            Settings = AppSettings.Load(Path.Combine(dataPath, "settings.json"));

            if (AbstractApplication.UninstallMode)
            {
                // Called by the uninstaller: remove the decoys and the watcher service, and end.
                MonitoredDirectoryService.Uninstall();
                new AntiRansomwareWatcherControllerService(new Caliburn.Micro.EventAggregator()).Initialise(WindowsStartMode.IsInWindowsSafeMode);
                Shutdown();
                return;
            }

            _instanceMutex = new Mutex(true, "AntiRansomware.SingleInstance", out var isFirstInstance);
            if (!isFirstInstance)
            {
                // The running instance listens on its pipe only in normal mode, so the wait is bounded.
                Task.Run(PipeHelper.SendBringToFrontSignal).Wait(5000);
                Shutdown();
                return;
            }

            new Bootstrapper().Start(e.Args.Contains(AbstractApplication.MinimizedParameter));
        }

        public void MainViewClosingProxy(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
            ((Window)sender).Hide();
        }

        public void MainViewLoadedProxy(object sender, RoutedEventArgs e)
        {
            MainWindow = (Window)sender;
        }

        public void MainViewRenderedProxy(object sender, EventArgs e)
        {
            AbstractApplication.Log.Info("MainView rendered");
        }
    }
}
