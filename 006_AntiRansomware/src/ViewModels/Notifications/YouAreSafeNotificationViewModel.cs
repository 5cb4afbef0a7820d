/*
 * Wraps a YouAreSafeNotification control built from a paused flag and two state texts, and raises
 * Close with the control's sender and args.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using AbNotification.Interface;
using AntiRansomware.View.Views.Notifications;
using FormsApplication = System.Windows.Forms.Application;


namespace AntiRansomware.ViewModels.Notifications
{
    public class YouAreSafeNotificationViewModel : ICustomNotification
    {
        public event EventHandler Close;
        public UserControl UserControl { get; }

        public YouAreSafeNotificationViewModel(bool watcherPaused, string state, string incidentFree)
        {
            var userControl = new YouAreSafeNotification();
            userControl.InitialValues(watcherPaused, state, incidentFree, this.CloseAction);
            UserControl = userControl;
        }

        public void CloseAction(object sender, RoutedEventArgs e)
        {
            // Close is invoked without a null check, so a handler must be attached before the user
            // can close the control.
            Close.Invoke(sender, e);
        }
    }
}
