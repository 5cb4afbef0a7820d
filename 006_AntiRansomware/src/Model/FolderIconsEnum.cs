/*
 * Folder icon choices; Default is first, so it is the zero value.
 */
namespace AntiRansomware.Model
{
    public enum FolderIconsEnum
    {
        Default,
        Music,
        Pictures,
        Documents,
        Videos,
    }
}
