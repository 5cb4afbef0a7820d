/*
 * Wraps a ServiceNotStartedNotification control and passes its close action out as the Close
 * event, which does nothing when no handler is attached.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using AbNotification.Interface;
using AntiRansomware.View.Views.Notifications;

namespace AntiRansomware.ViewModels.Notifications
{
    public class ServiceNotStartedNotificationViewModel : ICustomNotification
    {
        public event EventHandler Close;
        public UserControl UserControl { get; }

        public ServiceNotStartedNotificationViewModel()
        {
            var userControl = new ServiceNotStartedNotification();
            userControl.InitialValues(CloseAction);
            UserControl = userControl;
        }

        /// <summary>
        /// Given to the control as its close handler; sender and args pass through unchanged.
        /// </summary>
        public void CloseAction(object sender, RoutedEventArgs e)
        {
            Close?.Invoke(sender, e);
        }
    }
}
