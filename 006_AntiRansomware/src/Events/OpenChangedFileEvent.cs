/*
 * Event message holding a file's full path, which can be set after construction.
 */
namespace AntiRansomware.Events
{
    public class OpenChangedFileEvent
    {
        public OpenChangedFileEvent(string fullPath)
        {
            FullPath = fullPath;
        }

        public string FullPath { get; set; }
    }
}
