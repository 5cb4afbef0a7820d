// Stand-in for the maker's AbNotification library (no registry serves it): toasts in the screen's
// lower right corner.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace AbNotification
{
    public class NotificationManager
    {
        /// <summary>
        /// Shows the item's control until it raises Close or the time runs out.
        /// </summary>
        public void AddNotification(Interface.ICustomNotification notification, int visibilityMilliseconds)
        {
            var window = new Window
            {
                Content = notification.UserControl,
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStyle = WindowStyle.None,
                ResizeMode = ResizeMode.NoResize,
                ShowInTaskbar = false,
                ShowActivated = false,
                Topmost = true
            };
            window.Loaded += (sender, e) =>
            {
                window.Left = SystemParameters.WorkArea.Right - window.ActualWidth;
                window.Top = SystemParameters.WorkArea.Bottom - window.ActualHeight;
            };
            var timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(visibilityMilliseconds) };
            EventHandler close = null;
            close = (sender, e) =>
            {
                timer.Stop();
                notification.Close -= close;
                window.Close();
            };
            timer.Tick += close;
            notification.Close += close;
            window.Show();
            timer.Start();
        }
    }
}

namespace AbNotification.Interface
{
    public interface ICustomNotification
    {
        UserControl UserControl { get; }

        event EventHandler Close;
    }
}
