/*
 * Code-behind for a notification that reports the whitelist version, either as newly refreshed or
 * as already current, and passes its button click on to the owner's close callback. InitialValues
 * fills the texts and has to run before the button is clicked.
 */
using AbDefault;
using System;
using System.Windows;
using System.Windows.Controls;

namespace AntiRansomware.ABCoreViewsNoMVVM
{
    /// <summary>
    /// Interaction logic for WhitelistRefreshedNotification.xaml
    /// </summary>
    public partial class WhitelistRefreshedNotification : UserControl
    {
        private Action<object, RoutedEventArgs> _closeAction;

        public WhitelistRefreshedNotification()
        {
            InitializeComponent();
        }

        public void InitialValues(Version version, bool wasRefreshed, Action<object, RoutedEventArgs> closeAction)
        {
            _closeAction = closeAction;
            LabelApplicationname.Content = AbstractApplication.AppInformation.AppName;
            // Both branches format an application resource string with the version text as its
            // argument. Only the resource key differs, and wasRefreshed picks which one is used.
            if (wasRefreshed)
            {
                WhitelistRefreshedText.Text = string.Format(Application.Current.Resources["AntiRansomware.WhitelistRefreshedNotification.WhitelistRefreshedText"].ToString(), version.ToString());
            }
            else
            {
                WhitelistRefreshedText.Text = string.Format(Application.Current.Resources["AntiRansomware.WhitelistRefreshedNotification.WhitelistUpToDateText"].ToString(), version.ToString());
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            _closeAction.Invoke(sender, e);
        }
    }
}
