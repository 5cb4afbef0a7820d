/*
 * Describes one folder row for display: its icon, short and full name, whether watching is on, and
 * whether the user may delete or deactivate it. All values come in through the constructor and
 * stay changeable afterwards.
 */
namespace AntiRansomware.Model
{
    public class DisplayFolder
    {
        public DisplayFolder(FolderIconsEnum icon, string name, string fullName, bool watchActive, bool canBeDeleted, bool canBeDeactivated)
        {
            Icon = icon;
            Name = name;
            FullName = fullName;
            WatchActive = watchActive;
            CanBeDeleted = canBeDeleted;
            CanBeDeactivated = canBeDeactivated;
        }

        public bool CanBeDeactivated { get; set; }

        public FolderIconsEnum Icon { get; set; }

        public string Name { get; set; }

        public string FullName { get; set; }

        public bool WatchActive { get; set; }

        public bool CanBeDeleted { get; set; }
    }
}
