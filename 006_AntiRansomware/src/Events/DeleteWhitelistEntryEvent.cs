/*
 * Event message carrying one ProcessData entry, whose property can still be reassigned after
 * construction.
 */
using AntiRansomware.Model;

namespace AntiRansomware.Events
{
    public class DeleteWhitelistEntryEvent
    {
        public DeleteWhitelistEntryEvent(ProcessData processData)
        {
            ProcessData = processData;
        }

        public ProcessData ProcessData { get; set; }
    }
}
