/*
 * Event message with one PausedDuringAlarm flag, given at construction and settable later.
 */
namespace AntiRansomware.Events
{
    public class PauseUntilRestartEvent
    {
        public PauseUntilRestartEvent(bool pausedDuringAlarm)
        {
            PausedDuringAlarm = pausedDuringAlarm;
        }

        public bool PausedDuringAlarm { get; set; }
    }
}
