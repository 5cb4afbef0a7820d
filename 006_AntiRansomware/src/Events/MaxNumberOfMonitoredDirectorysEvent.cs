/*
 * Event message carrying one MaxNumberReached flag, set at construction and settable afterwards.
 */
namespace AntiRansomware.Events
{
    public class MaxNumberOfMonitoredDirectorysEvent
    {
        public MaxNumberOfMonitoredDirectorysEvent(bool maxNumberReached)
        {
            MaxNumberReached = maxNumberReached;
        }

        public bool MaxNumberReached { get; set; }
    }
}
