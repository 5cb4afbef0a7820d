/*
 * Event message carrying the ProcessData of the process that an alarm abort refers to.
 */
using AntiRansomware.Model;

namespace AntiRansomware.Events
{
    public class AbortAlarmEvent
    {
        public AbortAlarmEvent(ProcessData whitelistProcess)
        {
            WhitelistProcess = whitelistProcess;
        }

        public ProcessData WhitelistProcess { get; }
    }
}
