/*
 * Code-behind for a notification control whose only variable content is the application name,
 * exposed as a property. It stores the owner's close callback and calls it when the button is
 * clicked.
 */
using AbDefault;
using System;
using System.Windows;
using System.Windows.Controls;

namespace AntiRansomware.ABCoreViewsNoMVVM
{
    /// <summary>
    /// Interaction logic for ServiceNotStartedNotification.xaml
    /// </summary>
    public partial class ServiceNotStartedNotification : UserControl
    {
        private Action<object, RoutedEventArgs> _closeAction;

        public string ApplicationName => AbDefault.AbstractApplication.AppInformation.AppName;

        public ServiceNotStartedNotification()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Call this before the button can be clicked, because Button_Click calls the stored
        /// callback directly.
        /// </summary>
        public void InitialValues(Action<object, RoutedEventArgs> closeAction)
        {
            _closeAction = closeAction;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            _closeAction.Invoke(sender, e);
        }
    }
}
