/*
 * A status notification that shows the application name, a state text, an incident text and one of
 * two images depending on whether the watcher is paused. InitialValues must run before the button
 * is clicked, since the click only forwards to the close action stored there.
 */
using AbDefault;
using System;
using System.Windows;
using System.Windows.Controls;

namespace AntiRansomware.ABCoreViewsNoMVVM
{
   /// <summary>
   /// Interaktionslogik für YouAreSafeNotification.xaml
   /// </summary>
   public partial class YouAreSafeNotification : UserControl
    {
        private System.Action<object, RoutedEventArgs> _closeAction;

        public YouAreSafeNotification()
        {
            InitializeComponent();
        }

        public void InitialValues(bool watcherPaused, string state, string incidentFree ,System.Action<object, RoutedEventArgs> closeAction)
        {
            _closeAction = closeAction;

            LabelState.Content = state;
            ParagraphIncident.Text = incidentFree;
            LabelApplicationname.Content = AbstractApplication.AppInformation.AppName;

            // Exactly one state image stays visible: the pause image when paused, otherwise the OK
            // image.
            if (watcherPaused)
            {
                ImageStatePaused.Visibility = Visibility.Visible;
                ImageStateOk.Visibility = Visibility.Collapsed;
            }
            else
            {
                ImageStatePaused.Visibility = Visibility.Collapsed;
                ImageStateOk.Visibility = Visibility.Visible;
            }
        }



        private void Button_Click(object sender, RoutedEventArgs e)
        {
            _closeAction(sender, e);
        }
    }
}
