/*
 * Event message carrying one TimeSpan under the name TimeLeft, set at construction and settable.
 */
using System;

namespace AntiRansomware.Events
{
    public class RestartTimeLeftEvent
    {
        public RestartTimeLeftEvent(TimeSpan timeLeft)
        {
            TimeLeft = timeLeft;
        }

        public TimeSpan TimeLeft { get; set; }
    }
}
