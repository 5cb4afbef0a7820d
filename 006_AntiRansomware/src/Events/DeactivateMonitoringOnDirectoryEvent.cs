/*
 * Event message holding one directory's full path, fixed at construction.
 */
namespace AntiRansomware.Events
{
    public class DeactivateMonitoringOnDirectoryEvent
    {
        public DeactivateMonitoringOnDirectoryEvent(string fullPath)
        {
            FullPath = fullPath;
        }

        public string FullPath { get; }
    }
}
