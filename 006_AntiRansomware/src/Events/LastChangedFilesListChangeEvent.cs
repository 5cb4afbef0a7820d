/*
 * Event message holding a list of path strings. It stores the list reference that was passed in
 * and does not copy the list.
 */
using System.Collections.Generic;

namespace AntiRansomware.Events
{
    public class LastChangedFilesListChangeEvent
    {
        public LastChangedFilesListChangeEvent(List<string> lastChangedFiles)
        {
            LastChangedFiles = lastChangedFiles;
        }

        public List<string> LastChangedFiles { get; set; }
    }
}
