// Stand-in for Microsoft.WindowsAPICodePack.Dialogs (not served): the folder picker, through WinForms'
// folder dialog.
using System.Windows.Forms;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public enum CommonFileDialogResult
    {
        Ok,
        Cancel
    }

    public class CommonOpenFileDialog
    {
        public bool IsFolderPicker { get; set; }

        public bool EnsurePathExists { get; set; }

        public string DefaultDirectory { get; set; }

        public string FileName { get; private set; }

        /// <summary>
        /// Always picks a folder; the real dialog honours IsFolderPicker.
        /// </summary>
        public CommonFileDialogResult ShowDialog()
        {
            using (var dialog = new FolderBrowserDialog { SelectedPath = DefaultDirectory, ShowNewFolderButton = !EnsurePathExists })
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return CommonFileDialogResult.Cancel;
                }

                FileName = dialog.SelectedPath;
                return CommonFileDialogResult.Ok;
            }
        }
    }
}
