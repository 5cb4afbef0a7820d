/*
 * Wraps the hint control as a custom notification and exposes the control for display. Each
 * construction moves to the next hint in a 1 to 16 cycle and saves that index to the app settings.
 * The control's close button is re-raised as this object's Close event.
 */
using AbNotification.Interface;
using System;

namespace AntiRansomware.ABCoreViewsNoMVVM
{
    public class HintNotificationViewModel : ICustomNotification
    {
        private const int _maxIndex = 16;
        public event EventHandler Close;

        public System.Windows.Controls.UserControl UserControl { get; }

        public HintNotificationViewModel()
        {
            var view = new HintNotification();
            view.InitialValues(CalculateHintIndex(), CloseAction);
            UserControl = view;
        }

        private int CalculateHintIndex()
        {
            int hintIndex;
            var lastHintIndex = App.Settings.HintNotification;
            // A stored value of 0 or less, or of 16 or more, restarts the cycle at 1. Any other
            // value moves on by one, so a stored 5 gives 6 and a stored 16 gives 1.
            if (lastHintIndex >= _maxIndex || lastHintIndex <= 0)
            {
                hintIndex = 1;
            }
            else
            {
                hintIndex = lastHintIndex + 1;
            }
            App.Settings.HintNotification = hintIndex;
            App.Settings.Save();
            return hintIndex;
        }

        public void CloseAction(object sender, System.Windows.RoutedEventArgs e)
        {
            Close?.Invoke(sender, e);
        }

    }
}
