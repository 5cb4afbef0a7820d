/*
 * Immutable event carrying the DisplayFolder whose monitoring settings should be edited.
 */
using AntiRansomware.Model;


namespace AntiRansomware.Events
{
    public class EditDirectoryToMonitoringEvent
    {
        public DisplayFolder Folder { get; }

        public EditDirectoryToMonitoringEvent(DisplayFolder folder)
        {
            Folder = folder;
        }
    }
}
