/*
 * Stores the three whitelists as JSON files in a Whitelist folder under the application's local
 * app-data path. Each Get reads its file anew, and each Save overwrites the whole file, so a list
 * changes on disk only when a caller saves it. Every path lookup creates the folder on demand.
 */
using AbDefault;
using System.IO;
using System.IO.Compression;
using AbCommons.Helper;
using AntiRansomware.Model;
using Newtonsoft.Json;

namespace AntiRansomware.Repository
{
    public class WhiteListRepository : IWhiteListRepository
    {
        private const string ObbebexWhitelistfileName = "ObrotiaWhitelist.json";
        private const string UserWhitelistfileName = "UserWhitelist.json";
        private const string DeletedObbebexWhitelistfileName = "DeletedObbebexWhitelist.json";
        private const string WhitelistDirectoryName = "Whitelist";


        public WhiteList GetObbebexWhitelist()
        {
            return GetWhitelistProcessesFromFile(Path.Combine(WhitelistDirectory(), ObbebexWhitelistfileName));
        }

        /// <summary>
        /// Checks for the folder and creates it on every call, so no caller needs to create it
        /// first.
        /// </summary>
        private static string WhitelistDirectory()
        {
            var dirInfo = new DirectoryInfo(Path.Combine(ApplicationPathHelper.GetApplicationLocalAppDataPath(AbstractApplication.AppInformation), WhitelistDirectoryName));
            if (!dirInfo.Exists)
            {
                dirInfo.Create();
            }

            return dirInfo.FullName;
        }
        /// <summary>
        /// Returns the full path of the user list file, creating the folder if needed.
        /// </summary>
        public static string GetUserWhitelistFullName()
        {
            return Path.Combine(WhitelistDirectory(), UserWhitelistfileName);
        }
        public WhiteList GetDeletedObbebexWhitelist()
        {
            return GetWhitelistProcessesFromFile(Path.Combine(WhitelistDirectory(), DeletedObbebexWhitelistfileName));
        }

        public WhiteList GetUserWhitelist()
        {
            return GetWhitelistProcessesFromFile(Path.Combine(WhitelistDirectory(), UserWhitelistfileName));

        }

        public void SaveObbebexWhitelist(WhiteList obbebexWhitelist)
        {

            SaveWhitelistProcessesToFile(obbebexWhitelist, Path.Combine(WhitelistDirectory(), ObbebexWhitelistfileName));
        }

        public void SaveUserWhitelist(WhiteList userWhitelist)
        {
            SaveWhitelistProcessesToFile(userWhitelist, Path.Combine(WhitelistDirectory(), UserWhitelistfileName));
        }


        public void SaveDeletedObbebexWhitelist(WhiteList deletedObbebexWhitelist)
        {
            SaveWhitelistProcessesToFile(deletedObbebexWhitelist, Path.Combine(WhitelistDirectory(), DeletedObbebexWhitelistfileName));

        }
        /// <summary>
        /// A missing file yields an empty WhiteList with no Version and an empty ProcessData list,
        /// so a first-run caller gets a list to work with instead of null.
        /// </summary>
        private static WhiteList GetWhitelistProcessesFromFile(string fileName)
        {
            if (!File.Exists(fileName))
            {

                return new WhiteList();
            }
            else
            {
                using (var file = File.OpenText(fileName))
                {

                    return (WhiteList)new JsonSerializer().Deserialize(file, typeof(WhiteList));

                }
            }
        }
        /// <summary>
        /// File.CreateText truncates an existing file, so the saved list fully replaces the old
        /// content.
        /// </summary>
        private static void SaveWhitelistProcessesToFile(WhiteList whitelistProcesses, string fileName)
        {
            using (var file = File.CreateText(fileName))
            {

                new JsonSerializer().Serialize(file, whitelistProcesses);

            }
        }

    }

}
