/*
 * Adapts the state notification control into a custom notification. The constructor passes the
 * watcher state values and its own CloseAction to the view, and CloseAction re-raises the view's
 * button click as Close.
 */
using AbNotification.Interface;
using System;

namespace AntiRansomware.ABCoreViewsNoMVVM
{
    public class NotificationContainerState : ICustomNotification
    {
        public NotificationContainerState(bool watcherPaused, string state, string incidentFree)
        {
            var view = new YouAreSafeNotification();
            view.InitialValues(watcherPaused, state, incidentFree, CloseAction);
            UserControl = view;
        }

        public System.Windows.Controls.UserControl UserControl { get; }

        public void CloseAction(object sender, System.Windows.RoutedEventArgs e)
        {
            Close(sender, e);
        }

        public event EventHandler Close;
    }
}
