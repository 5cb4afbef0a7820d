/*
 * Immutable event carrying the folder name a delete dialog should show.
 */
namespace AntiRansomware.Events
{
    public class ShowDeleteFolderDialogEvent
    {
        public string FolderName { get; }

        public ShowDeleteFolderDialogEvent(string folderName)
        {
            FolderName = folderName;
        }
    }
}
