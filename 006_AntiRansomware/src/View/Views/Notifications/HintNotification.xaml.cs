using AbDefault;
using System;
using System.Windows;
using System.Windows.Controls;

namespace AntiRansomware.View.Views.Notifications
{
    /// <summary>
    ///     Interaction logic for HintNotification.xaml
    /// </summary>
    public partial class HintNotification : UserControl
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
        ///     holds the hint
        /// </summary>
        public string Hint { get; private set; }

        #endregion

        #region public methods

        /// <summary>
        ///     Default constructor
        /// </summary>
        public HintNotification()
        {
            InitializeComponent();
        }

        /// <summary>
        ///     set initial values
        /// </summary>
        /// <param name="hintIndex"></param>
        /// <param name="closeAction"></param>
        public void InitialValues(int hintIndex, Action<Object, RoutedEventArgs> closeAction)
        {
            _closeAction = closeAction;
            // The index picks the translation key, e.g. hintIndex 3 reads
            // "AntiRansomware.Notifications.Hint.3". Hint raises no change notice, so set it
            // before the view binds to it.
            Hint = AbstractApplication.Language.GetTranslation($"AntiRansomware.Notifications.Hint.{hintIndex}");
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
