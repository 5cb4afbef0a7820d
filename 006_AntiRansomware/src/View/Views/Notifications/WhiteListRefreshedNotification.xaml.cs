using AbDefault;
using System;
using System.Windows;
using System.Windows.Controls;

namespace AntiRansomware.View.Views.Notifications
{
    /// <summary>
    ///     Interaction logic for WhitelistRefreshedNotification.xaml
    /// </summary>
    public partial class WhitelistRefreshedNotification : UserControl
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

        /// <summary>
        ///     whitlist refrehed
        /// </summary>
        public string WhitelistRefreshed { get; private set; }

        #endregion

        #region public methods

        /// <summary>
        ///     Default constructor
        /// </summary>
        public WhitelistRefreshedNotification()
        {
            InitializeComponent();
        }

        /// <summary>
        ///     set initial values
        /// </summary>
        /// <param name="version"></param>
        /// <param name="wasRefreshed"></param>
        /// <param name="closeAction"></param>
        public void InitialValues(Version version, bool wasRefreshed, Action<Object, RoutedEventArgs> closeAction)
        {
            _closeAction = closeAction;
            // wasRefreshed only chooses the text: "refreshed" or "already up to date". Both get
            // the version.
            if(wasRefreshed)
            {
                // The resource text fills {0} with the version, e.g. new Version(2, 1, 0) gives
                // "2.1.0". A missing key or a null version throws here.
                WhitelistRefreshed = string.Format(Application.Current.Resources["AntiRansomware.Notifications.WhitelistRefreshed.WhitelistRefreshedText"].ToString(), version.ToString());
            }
            else
            {
                WhitelistRefreshed = string.Format(Application.Current.Resources["AntiRansomware.Notifications.WhitelistRefreshed.WhitelistUpToDateText"].ToString(), version.ToString());
            }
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
