/*
 * Adapts the whitelist notification control into a custom notification. The constructor hands the
 * version, the refreshed flag and its own CloseAction to the view, and CloseAction re-raises the
 * button click as Close.
 */
using AbNotification.Interface;
using System;

namespace AntiRansomware.ABCoreViewsNoMVVM
{
    public class NotificationContainerWhitelist : ICustomNotification
    {
        public NotificationContainerWhitelist(Version version, bool wasRefreshed)
        {
            var view = new WhitelistRefreshedNotification();
            view.InitialValues(version, wasRefreshed, CloseAction);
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
