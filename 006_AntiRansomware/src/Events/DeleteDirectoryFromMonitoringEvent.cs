/*
 * Event message holding one directory's full path, read-only after construction.
 */
namespace AntiRansomware.Events
{
    public class DeleteDirectoryFromMonitoringEvent
    {
        public DeleteDirectoryFromMonitoringEvent(string fullPath)
        {
            FullPath = fullPath;
        }

        public string FullPath { get; }
    }
}
