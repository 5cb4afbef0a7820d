/*
 * Event message carrying one TimeSpan under the name TimeLeft, settable after construction.
 */
using System;

namespace AntiRansomware.Events
{
    public class PauseWatchTimeLeftEvent
    {
        public PauseWatchTimeLeftEvent(TimeSpan timeLeft)
        {
            TimeLeft = timeLeft;
        }

        public TimeSpan TimeLeft { get; set; }
    }
}
