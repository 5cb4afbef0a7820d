/*
 * Event message carrying a ProcessData under the name SuspiciousProcessData, set at construction
 * and settable afterwards.
 */
using AntiRansomware.Model;

namespace AntiRansomware.Events
{
    public class ShowAlarmEvent
    {
        public ShowAlarmEvent(ProcessData suspiciousProcessData)
        {
            SuspiciousProcessData = suspiciousProcessData;
        }

        public ProcessData SuspiciousProcessData { get; set; }
    }
}
