// Stand-in for the maker's AbDefault library (no registry serves it): the application-wide services,
// filled by the app at start. A plain static holder, so code that reads it runs without WPF.
using AbCommons.Models;
using AbLog.Commons.Interfaces;

namespace AbDefault
{
    public static class AbstractApplication
    {
        public const string MinimizedParameter = "-minimized";

        public static AppInformation AppInformation { get; set; }

        public static IAbLogger Log { get; set; }

        public static AbLanguage.Language Language { get; set; }

        public static AbNotification.NotificationManager NotificationManager { get; set; }

        public static bool InstallMode { get; set; }

        public static bool UninstallMode { get; set; }
    }
}
