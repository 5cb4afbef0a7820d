/*
 * Event message carrying one DateTime reference point, passed in at construction and settable
 * afterwards.
 */
using System;

namespace AntiRansomware.Events
{
    public class GetLastChangedFilesListEvent
    {
        public GetLastChangedFilesListEvent(DateTime referenzDateTime)
        {
            ReferenzDateTime = referenzDateTime;
        }

        public DateTime ReferenzDateTime { get; set; }
    }
}
