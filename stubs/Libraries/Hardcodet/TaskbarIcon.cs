// Stand-in for Hardcodet.Wpf.TaskbarNotification (not served): the tray icon, through WinForms'
// NotifyIcon, with a WPF context menu.
using System.Windows.Controls;
using System.Windows.Input;

namespace Hardcodet.Wpf.TaskbarNotification
{
    public class TaskbarIcon
    {
        private readonly System.Windows.Forms.NotifyIcon _notifyIcon = new System.Windows.Forms.NotifyIcon { Visible = true };

        public TaskbarIcon()
        {
            _notifyIcon.DoubleClick += (sender, e) => DoubleClickCommand?.Execute(null);
            _notifyIcon.MouseUp += (sender, e) =>
            {
                if (e.Button == System.Windows.Forms.MouseButtons.Right && ContextMenu != null)
                {
                    ContextMenu.IsOpen = true;
                }
            };
            System.Windows.Application.Current.Exit += (sender, e) => _notifyIcon.Dispose();
        }

        public ICommand DoubleClickCommand { get; set; }

        public System.Drawing.Icon Icon
        {
            get => _notifyIcon.Icon;
            set => _notifyIcon.Icon = value;
        }

        public string ToolTipText
        {
            get => _notifyIcon.Text;
            set => _notifyIcon.Text = value;
        }

        public ContextMenu ContextMenu { get; set; }
    }
}
