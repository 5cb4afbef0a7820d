/*
 * Code-behind for a notification control that shows one translated hint picked by number and
 * passes its button click on to a close callback supplied by its owner. InitialValues has to run
 * before the button is clicked, because the click handler calls the stored callback directly.
 */
using AbDefault;
using System;
using System.Windows;
using System.Windows.Controls;

namespace AntiRansomware.ABCoreViewsNoMVVM
{
    /// <summary>
    /// Interaction logic for HintNotification.xaml
    /// </summary>
    public partial class HintNotification : UserControl
    {
        private Action<object, RoutedEventArgs> _closeAction;

        public string ApplicationName => AbDefault.AbstractApplication.AppInformation.AppName;

        public HintNotification()
        {
            InitializeComponent();
        }

        public void InitialValues(int hintIndex, Action<object, RoutedEventArgs> closeAction)
        {
            _closeAction = closeAction;
            // The translation key is built from the number, so hint index 3 looks up the key
            // AntiRansomware.Hint.3.
            HintTextBlock.Text = AbDefault.AbstractApplication.Language.GetTranslation($"AntiRansomware.Hint.{hintIndex}");
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            _closeAction.Invoke(sender, e);
        }
    }
}
