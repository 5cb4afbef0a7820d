/*
 * Holds the whitelist data model. ProcessDataFactory derives a ProcessData from an executable
 * path. WhiteList is the versioned list that is both stored and downloaded as JSON.
 * WhiteListProcessListItem wraps one entry for display and asks for its removal by publishing an
 * event. MonitoringDirectoryRecord is the form in which a watched folder is stored in the
 * settings.
 */
using System.IO;
using AbDefault;
using AntiRansomware.Helper;

namespace AntiRansomware.Model
{
    public static class ProcessDataFactory
    {
        /// <summary>
        /// Strips the extension from the file name, so "C:\Tools\app.exe" gives ProcessName "app".
        /// Any FileInfo error, such as a null or malformed path, is logged and yields an empty
        /// ProcessData whose ProcessIdentified is false.
        /// </summary>
        public static ProcessData Create(string processFullName)
        {
            try
            {
                var fileInfo = new FileInfo(processFullName);
                return new ProcessData
                {
                    ProcessName = fileInfo.Name.Substring(0, fileInfo.Name.Length - fileInfo.Extension.Length),
                    ExecutableFullPath = processFullName
                };
            }
            catch (System.Exception e)
            {
                AbstractApplication.Log.Error($"ProcessDataFactory ProcessFullName:'{processFullName}' FileInfo ", e);
                return new ProcessData();
            }
        }
    }
    public class WhiteList
    {

        public WhiteList()
        {
            ProcessData = new System.Collections.Generic.List<ProcessData>();
        }

        public System.Version Version { get; set; }

        public System.Collections.Generic.List<ProcessData> ProcessData { get; set; }

    }
    public class WhiteListProcessListItem
    {
        public WhiteListProcessListItem(ProcessData processData, Caliburn.Micro.IEventAggregator eventAggregator)
        {
            _processData = processData;
            Name = _processData.ProcessName;
            Path = _processData.ExecutableFullPath;
            // ExtractAssociatedIcon throws for a file that doesn't exist, so an executable that
            // can't be reached gets the bundled document icon.
            try
            {
                FileIcon = IconExtension.ToImageSource(System.Drawing.Icon.ExtractAssociatedIcon(_processData.ExecutableFullPath));
            }
            catch (System.Exception)
            {
                FileIcon = IconExtension.ToImageSource(AntiRansomware.Properties.Resources.document);
            }


            _eventAggregator = eventAggregator;
        }
        private readonly Caliburn.Micro.IEventAggregator _eventAggregator;
        private ProcessData _processData;

        public string Name { get; set; }

        public string Path { get; set; }

        public System.Windows.Media.ImageSource FileIcon { get; set; }


        /// <summary>
        /// Changes no list itself; it only publishes the event on the UI thread, carrying the
        /// original ProcessData.
        /// </summary>
        public void DeleteWhitelistEntry()
        {
            _eventAggregator.PublishOnUIThread(new AntiRansomware.Events.DeleteWhitelistEntryEvent(_processData));
        }
    }
    public class MonitoringDirectoryRecord
    {
        public string FullPath { get; set; }
        public bool Active { get; set; }
        public bool IsSystem { get; set; }
        public FolderIconsEnum Icon { get; set; }
    }
    public class ProcessData
    {
        public string ProcessName { get; set; }

        public string ExecutableFullPath { get; set; }

        /// <summary>
        /// Both name and path must be non-blank; WhiteListProvider.GetAll drops every entry that
        /// fails this test.
        /// </summary>
        public bool ProcessIdentified
        {
            get
            {
                return  !string.IsNullOrWhiteSpace(ProcessName)  &&  !string.IsNullOrWhiteSpace(ExecutableFullPath);
            }
        }
 
    }
}
