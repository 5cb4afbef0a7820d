/*
 * Event message carrying a PauseTime value from the model, settable after construction.
 */
using AntiRansomware.Model;

namespace AntiRansomware.Events
{
    public class PauseWatchEvent
    {
        public PauseWatchEvent(PauseTime pauseTime)
        {
            PauseTime = pauseTime;
        }

        public PauseTime PauseTime { get; set; }
    }
}
