/*
 * Creates the service-not-started control, wires its button to CloseAction and exposes the control
 * as a custom notification. CloseAction raises Close only when something has subscribed.
 */
using AbNotification.Interface;
using System;

namespace AntiRansomware.ABCoreViewsNoMVVM
{
    public class ServiceNotStartedNotificationViewModel : ICustomNotification
    {
        public event EventHandler Close;

        public System.Windows.Controls.UserControl UserControl { get; }

        public ServiceNotStartedNotificationViewModel()
        {
            var view = new ServiceNotStartedNotification();
            view.InitialValues(CloseAction);
            UserControl = view;
        }

        public void CloseAction(object sender, System.Windows.RoutedEventArgs e)
        {
            Close?.Invoke(sender, e);
        }
    }
}
