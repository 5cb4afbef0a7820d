using AbDefault;
using System;
using System.Windows;
using System.Windows.Controls;

namespace AntiRansomware.View.Views.Notifications
{
    /// <summary>
    ///     Interaction logic for ServiceNotStartedNotification.xaml
    /// </summary>
    public partial class ServiceNotStartedNotification : UserControl
    {
        #region private fields

        /// <summary>
        ///     holds the close action
        /// </summary>
        private Action<Object, RoutedEventArgs> _closeAction;

        #endregion

        #region public properties

        /// <summary>
        ///     returns the application name
        /// </summary>
        public string ApplicationName {
            // Read anew on every get, so it always shows the current application name.
            get => AbstractApplication.AppInformation.AppName;
        }

        #endregion

        #region public methods

        /// <summary>
        ///     Default constructor
        /// </summary>
        public ServiceNotStartedNotification()
        {
            InitializeComponent();
        }

        /// <summary>
        ///     set initial values
        /// </summary>
        public void InitialValues(Action<Object, RoutedEventArgs> closeAction)
        {
            // This is the only value to set. It must be set before the close button is pressed.
            _closeAction = closeAction;
        }

        #endregion

        #region private methods

        /// <summary>
        ///     This event is invokes when the close button is pressed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // _closeAction is called without a null check, so InitialValues must run before the
            // button can be pressed.
            _closeAction(sender, e);
        }

        #endregion
    }
}
