// Stand-in for the maker's AbCommons library (no registry serves it): the program's paths.
using System;
using System.IO;
using System.Reflection;
using AbCommons.Models;

namespace AbCommons.Helper
{
    public static class ApplicationPathHelper
    {
        /// <summary>
        /// The path of the running program, or its folder when includeExecutable is false.
        /// </summary>
        public static string GetAbLauncherPath(AppInformation appInformation, bool includeExecutable)
        {
            var path = (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).Location;
            return includeExecutable ? path : Path.GetDirectoryName(path);
        }

        public static string GetApplicationLocalAppDataPath(AppInformation appInformation)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), appInformation.AppName);
        }
    }
}
