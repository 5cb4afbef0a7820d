/*
 * Wraps a WhitelistRefreshedNotification control built with a version and a refreshed flag, and
 * raises Close when the control's close action fires.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using AbNotification.Interface;
using AntiRansomware.View.Views.Notifications;
using AntiRansomware.ViewModels.Notifications;

namespace AntiRansomware.ViewModels.Notifications
{
    public class WhitelistRefreshedNotificationViewModel : ICustomNotification
    {
        public event EventHandler Close;
        public UserControl UserControl { get; }

        public WhitelistRefreshedNotificationViewModel(System.Version version, bool wasRefreshed)
        {
            var userControl = new WhitelistRefreshedNotification();
            userControl.InitialValues(version, wasRefreshed, CloseAction);
            UserControl = userControl;
        }

        public void CloseAction(object sender, RoutedEventArgs e)
        {
            // Close is invoked without a null check, so a handler must be attached before the
            // control can close.
            Close.Invoke(sender, e);
        }
    }
}
