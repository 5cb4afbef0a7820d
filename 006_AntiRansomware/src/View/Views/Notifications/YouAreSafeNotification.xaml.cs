using AbDefault;
using System;
using System.Windows;
using System.Windows.Controls;

namespace AntiRansomware.View.Views.Notifications
{
    /// <summary>
    ///     Interaction logic for YouAreSafeNotification.xaml
    /// </summary>
    public partial class YouAreSafeNotification : UserControl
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
        ///     returns if the watcher is paused
        /// </summary>
        public bool IsPaused { get; private set; }

        /// <summary>
        ///     holds the incident free string
        /// </summary>
        public string IncidentFree { get; private set; }

        /// <summary>
        ///     states if the watcher is paused or not
        /// </summary>
        public string State { get; private set; }

        #endregion

        #region public methods

        /// <summary>
        ///     Default constructor
        /// </summary>
        public YouAreSafeNotification()
        {
            InitializeComponent();
        }

        /// <summary>
        ///     set initial values
        /// </summary>
        /// <param name="watcherPaused"></param>
        /// <param name="state"></param>
        /// <param name="incidentFree"></param>
        public void InitialValues(bool watcherPaused, String state, String incidentFree, Action<Object, RoutedEventArgs> closeAction)
        {
            _closeAction = closeAction;
            // All three values are stored as passed, without checks. The caller keeps
            // watcherPaused and state in step, and none of them raises a change notice.
            this.IsPaused = watcherPaused;
            this.IncidentFree = incidentFree;
            this.State = state;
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
