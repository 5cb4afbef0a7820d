namespace AntiRansomware.Events
{
    /// <summary>
    /// Asks for monitoring to be turned on for the folder at FullPath.
    /// </summary>
    public class ActivateMonitoringOnDirectoryEvent
    {
        public ActivateMonitoringOnDirectoryEvent(string fullName)
        {
            FullPath = fullName;
        }

        public string FullPath { get; }
    }
}
