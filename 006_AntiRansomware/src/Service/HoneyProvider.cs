/*
 * Creates, refills and removes decoy folders inside a monitored directory. Each directory gets two
 * hidden subfolders, named by HoneypotPathFirst and HoneypotPathLast. Each subfolder holds two
 * readme files plus one 5120-byte file for each extension from GetExtensions, named honey plus
 * that extension. Every honey file also gets a success audit rule for the current user.
 * AddHoneyToDirectory rewrites all honey files, while RestockDirectory creates only the missing
 * ones; both return true only if every honey file in both folders was written.
 * RemoveHoneyFromDirectory deletes both folders recursively, and GetHoneypodFirstPath and
 * GetHoneypodLastPath give the folder paths that other code watches.
 */
using System;
using System.IO;
using System.Security.AccessControl;
using AbDefault;

namespace AntiRansomware.Service
{
    public static class HoneyProvider
    {
        /// <summary>
        /// Each honey file is FileBufferSize times BufferRounds bytes: 1024 × 5 = 5120.
        /// </summary>
        private const int FileBufferSize = 1024;
        private const int BufferRounds = 5;
        public const string HoneypotPathIdentifier = "Anti Ransomeware Honeypot";
        public static readonly string First = " ! ";
        /// <summary>
        /// Folder names are a prefix followed by the identifier, for example " ! Anti Ransomeware
        /// Honeypot"; First and Last also start the readme file names.
        /// </summary>
        public static readonly string HoneypotPathFirst = First + HoneypotPathIdentifier;
        public static readonly string Last = "\ue83a z";
        public static readonly string HoneypotPathLast = Last + HoneypotPathIdentifier;
        private const string HoneyFileName = "honey";


        /// <summary>
        /// suspected file extensions
        /// </summary>
        /// <returns></returns>
        private static string[] GetExtensions()
        {
            // Sixty extensions, so each honey folder gets 60 honey files such as honey.docx;
            // ".tar.gz" gives honey.tar.gz.
            return new[]
                       {
                           ".avi", ".mkv", ".mov", ".mp4", ".mpg", ".mpeg", // video
                           ".aac", ".m4a", ".mp3", ".ogg", // audio
                           ".bmp", ".gif", ".jpeg", ".jpg", ".png", ".tga", ".tif", ".tiff", // image
                           ".raw", ".crw", ".raf", ".ptx", ".orf", // raw image
                           ".psd", ".ai", ".eps", // graphics
                           ".docx", ".doc", ".mpp", ".odt", ".ods", ".ott", ".sdd", ".sdw", ".sxw", ".sdc", // office
                           ".pdf", ".ppt", ".pptx", ".pub", ".xls", ".xlsx", // office
                           ".txt", ".csv", ".xml", ".json", ".rtf", ".text", // text
                           ".dbx", ".eml", ".msg", ".pst", ".vcf", // mail
                           ".7z", ".zip", ".rar", ".gz", ".gzip", ".tar", ".tar.gz" // zip
                       };
        }
        public static string GetHoneypodFirstPath(string fullPath)
        {
            return Path.Combine(fullPath, HoneypotPathFirst);
        }

        public static string GetHoneypodLastPath(string fullPath)
        {
            return Path.Combine(fullPath, HoneypotPathLast);
        }


        public static bool RestockDirectory(string fullPath)
        {
            // Both folders are created before any file; if the first one fails, the second is not
            // attempted because && short-circuits.
            var firstFolderCreated = CreateFolder(Path.Combine(fullPath, HoneypotPathFirst));
            // The readme is attempted whatever the folder result; its failures are only logged by
            // CreateTxtFile and do not change the return value.
            CreateReadMe(fullPath, HoneypotPathFirst);
            var lastFolderCreated = firstFolderCreated && CreateFolder(Path.Combine(fullPath, HoneypotPathLast));
            CreateReadMe(fullPath, HoneypotPathLast);

            // Without both folders, no honey is written and false is returned.
            if (!lastFolderCreated)
            {
                return false;
            }

            var firstHoneyRestocked = RestockHoney(fullPath, HoneypotPathFirst);
            if (!firstHoneyRestocked)
            {
                AbstractApplication.Log.Info("Not all honey files were not created");
            }

            // The second folder is still filled when the first had failures; the result combines
            // both.
            var lastHoneyRestocked = RestockHoney(fullPath, HoneypotPathLast);
            if (!lastHoneyRestocked)
            {
                AbstractApplication.Log.Info("Not all honey files were not created");
            }

            return firstHoneyRestocked && lastHoneyRestocked;
        }


        public static bool AddHoneyToDirectory(string fullPath)
        {
            var firstFolderCreated = CreateFolder(Path.Combine(fullPath, HoneypotPathFirst));
            CreateReadMe(fullPath, HoneypotPathFirst);
            var lastFolderCreated = firstFolderCreated && CreateFolder(Path.Combine(fullPath, HoneypotPathLast));
            CreateReadMe(fullPath, HoneypotPathLast);

            if (!lastFolderCreated)
            {
                return false;
            }

            // Unlike RestockDirectory, every honey file is written here, and File.Create
            // overwrites files that already exist.
            var firstHoneyCreated = CreateHoney(fullPath, HoneypotPathFirst);
            if (!firstHoneyCreated)
            {
                AbstractApplication.Log.Info("Not all honey files were not created");
            }

            var lastHoneyCreated = CreateHoney(fullPath, HoneypotPathLast);
            if (!lastHoneyCreated)
            {
                AbstractApplication.Log.Info("Not all honey files were not created");
            }

            return firstHoneyCreated && lastHoneyCreated;
        }

        public static void RemoveHoneyFromDirectory(string fullPath)
        {
            var honeyFirstPath = Path.Combine(fullPath, HoneypotPathFirst);
            var honeyFolderFirst = new DirectoryInfo(honeyFirstPath);
            if (honeyFolderFirst.Exists)
            {
                // The recursive delete removes honey and readme files alike; exceptions from the
                // delete are not caught here and reach the caller.
                honeyFolderFirst.Delete(true);
            }

            var honeyLastPath = Path.Combine(fullPath, HoneypotPathLast);
            var honeyFolderLast = new DirectoryInfo(honeyLastPath);
            if (honeyFolderLast.Exists)
            {
                honeyFolderLast.Delete(true);
            }
        }

        private static bool RestockHoney(string fullPath, string affix)
        {
            string[] extensions = GetExtensions();
            var errorCounter = 0;
            var honeyFolderPath = Path.Combine(fullPath, affix);

            foreach (string extension in extensions)
            {
                string filePath = Path.Combine(honeyFolderPath, HoneyFileName + extension);

                // Existing files are left as they are, so only missing ones are written and get an
                // audit rule.
                if (!File.Exists(filePath) && !CreateFile(filePath))
                {
                    errorCounter++;
                }
            }

            return errorCounter <= 0;
        }

        private static bool CreateHoney(string fullPath, string affix)
        {
            string[] extensions = GetExtensions();
            // Counts down from the number of extensions: with 60 extensions and 58 successes, 2
            // remain and the method returns false.
            var errorCounter = extensions.Length;
            var honeyFolderPath = Path.Combine(fullPath, affix);
            foreach (string extension in extensions)
            {
                if (CreateFile(Path.Combine(honeyFolderPath, HoneyFileName + extension)))
                {
                    errorCounter--;
                }
            }

            return errorCounter <= 0;
        }


        private static void CreateReadMe(string fullPath, string folder)
        {
            const string fileName = "README - LiesMich.txt";
            const string text = "Do not change anything in this folder. Every action will be seen by Anti Ransomware as an serious threat and " +
                          "will trigger an imminent shutdown of the computer! \n\n\n\n " +
                          "Nehmen Sie keine Änderungen in diesem Ordner vor. Jegliche Änderung wird als gefährliche Bedrohung eingestuft und führt zu einer sofortigen Beendigung des Systems. \n\n\n\n";
            // Two readmes per folder, each named with one of the prefixes, a space and the file
            // name.
            var firstPath = Path.Combine(fullPath, folder, First + " " + fileName);
            var lastPath = Path.Combine(fullPath, folder, Last + " " + fileName);


            // Existing readmes are not rewritten, so repeated restocks leave them as they are.
            if (!File.Exists(firstPath))
            {
            CreateTxtFile(firstPath, text);
            }

            if (!File.Exists(lastPath))
            {
            CreateTxtFile(lastPath, text);
            }
        }

        private static void CreateTxtFile(string fileName, string text)
        {
            try
            {
                File.WriteAllText(fileName, text);
            }
            catch (Exception ex)
            {
                // Failures are only logged as warnings; callers get no result.
                AbstractApplication.Log.Warn("Could not create txt File: " + fileName, ex);
            }
        }

        private static bool CreateFile(string fileName)
        {
            try
            {
                var rng = new Random();
                // The new buffer holds zeros and each Write comes before NextBytes, so the first
                // 1024 bytes are zeros and the next four blocks are random.
                var fileBuffer = new byte[FileBufferSize];
                using (FileStream fileStream = File.Create(fileName))
                {
                    for (var i = 0; i < BufferRounds; i++)
                    {
                        fileStream.Write(fileBuffer, 0, FileBufferSize);
                        rng.NextBytes(fileBuffer);
                    }
                }

                string account = Environment.UserDomainName + "\\" + Environment.UserName;
                // If the audit rule cannot be set, the file already exists on disk, but the method
                // still returns false.
                AddFileAuditRule(fileName, account, FileSystemRights.FullControl, AuditFlags.Success);
            }
            catch (Exception ex)
            {
                AbstractApplication.Log.Error("Honey creation failed: ", ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads the file's security descriptor, adds a FileSystemAuditRule and writes it back;
        /// exceptions propagate to the caller, which in this class is CreateFile.
        /// </summary>
        public static void AddFileAuditRule(string fileName, string account, FileSystemRights rights, AuditFlags auditFlags)
        {
            var fileInfo = new FileInfo(fileName);
            FileSecurity fileSecurity = fileInfo.GetAccessControl();
            fileSecurity.AddAuditRule(new FileSystemAuditRule(account, rights, auditFlags));
            fileInfo.SetAccessControl(fileSecurity);
        }

        private static bool CreateFolder(string path)
        {
            try
            {
                var honeyFolder = new DirectoryInfo(path);
                if (!honeyFolder.Exists)
                {
                    honeyFolder.Create();
                }

                // Replaces all existing attributes with hidden plus directory, for new and
                // existing folders alike.
                honeyFolder.Attributes = FileAttributes.Hidden | FileAttributes.Directory;
            }
            catch (Exception ex)
            {
                // The error is logged and turned into false, so the callers stop before writing
                // any honey.
                AbstractApplication.Log.Error("Error creating '" + path + "':" + ex);
                return false;
            }

            return true;
        }
    }
}
