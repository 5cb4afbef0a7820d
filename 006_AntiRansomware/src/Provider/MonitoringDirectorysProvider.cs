/*
 * Turns the monitored folders stored in App.Settings into a MonitoredDirectorys object, and writes
 * such an object back. Loading adds each stored record first. It then passes the seven standard
 * user folders as active system entries. Saving replaces the stored records and saves the whole
 * settings object.
 */
using System;
using AntiRansomware.Model;
using System.Windows.Threading;
using AbCommons.Helper;
using AntiRansomware.Repository;
using System.Windows;
using AbDefault;

namespace AntiRansomware.Provider
{
    public static class MonitoringDirectorysProvider
    {
        public static MonitoredDirectorys GetMonitoredDirectorys()
        {
            return LoadMonitoredDirectorys();
        }

        public static void SetMonitoredDirectorys(MonitoredDirectorys monitoredDirectorys)
        {
            App.Settings.Directorys = monitoredDirectorys.GetPersistingData();
            App.Settings.Save();

        }

        private static MonitoredDirectorys LoadMonitoredDirectorys()
        {
            MonitoredDirectorys monitoredDirectorys = new MonitoredDirectorys();

            foreach (var persistingFolder in App.Settings.Directorys)
            {
                // Because && binds tighter than ||, a folder is active if it was stored as active,
                // or if it is a system folder while the LimitFolder feature is on. For example, a
                // system folder stored as inactive comes back active when LimitFolder is set.
                bool activ = ((ARFeatures)AbstractApplication.AppInformation.Features).LimitFolder && persistingFolder.IsSystem || persistingFolder.Active;
                monitoredDirectorys.AddDirectory(persistingFolder.FullPath, activ, persistingFolder.IsSystem, persistingFolder.Icon);
            }
            // Runs after the stored entries, so AddDirectory receives each stored record before
            // the default for the same folder.
            AddSystemDirectorysIfMissing(monitoredDirectorys);

            return monitoredDirectorys;
        }

        private static void AddSystemDirectorysIfMissing(MonitoredDirectorys monitoredDirectorys)
        {
            monitoredDirectorys.AddDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Personal),        true, true, FolderIconsEnum.Documents);
            monitoredDirectorys.AddDirectory(Environment.GetFolderPath(Environment.SpecialFolder.MyMusic),         true, true, FolderIconsEnum.Music);
            monitoredDirectorys.AddDirectory(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures),      true, true, FolderIconsEnum.Pictures);
            monitoredDirectorys.AddDirectory(Environment.GetFolderPath(Environment.SpecialFolder.MyVideos),        true, true, FolderIconsEnum.Videos);
            monitoredDirectorys.AddDirectory(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), true, true, FolderIconsEnum.Default);
            monitoredDirectorys.AddDirectory(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), true, true, FolderIconsEnum.Default);
            monitoredDirectorys.AddDirectory(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), true, true, FolderIconsEnum.Default);
        }
    }
}
