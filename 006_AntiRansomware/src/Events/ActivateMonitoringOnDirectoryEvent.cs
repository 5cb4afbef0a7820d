/*
 * Event message holding one directory's full path, fixed at construction.
 */
namespace AntiRansomware.Events
{
    public class ActivateMonitoringOnDirectoryEvent
    {
        public ActivateMonitoringOnDirectoryEvent(string fullPath)
        {
            FullPath = fullPath;
        }

        public string FullPath { get; }
    }
}
