/*
 * Builds the hint notification control with the next hint number and forwards its close action as
 * the Close event. Each construction advances and saves the stored number, cycling through 1 to
 * 16.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using AbNotification.Interface;
using AntiRansomware.View.Views.Notifications;

namespace AntiRansomware.ViewModels.Notifications
{
    public class HintNotificationViewModel : ICustomNotification
    {
        private const int _maxIndex = 16;
        public event EventHandler Close;
        public UserControl UserControl { get; }

        public HintNotificationViewModel()
        {
            var userControl = new HintNotification();
            userControl.InitialValues(CalculateHintIndex(), this.CloseAction);
            UserControl = userControl;
        }

        private int CalculateHintIndex()
        {
            int index;
            
            var hintNotification = App.Settings.HintNotification;

            // A stored value of 0, a negative value or 16 and above gives 1, 5 gives 6, and 15
            // gives 16, after which the next hint starts again at 1.
            if (hintNotification >= _maxIndex || hintNotification <= 0)
            {
                index = 1;
            }
            else
            {
                index = hintNotification + 1;
            }

            App.Settings.HintNotification = index;
            App.Settings.Save();

            return index;
        }

        public void CloseAction(object sender, RoutedEventArgs e)
        {
            Close?.Invoke(sender, e);
        }
    }
}
