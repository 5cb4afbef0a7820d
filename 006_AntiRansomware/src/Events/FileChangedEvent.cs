/*
 * Event message holding one file's full path, fixed at construction.
 */
namespace AntiRansomware.Events
{
    public class FileChangedEvent
    {
        public FileChangedEvent(string fullPath)
        {
            FullPath = fullPath;
        }

        public string FullPath { get; }
    }
}
