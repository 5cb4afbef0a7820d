/*
 * A message-box body that tells the user a reset was triggered and reports which of three buttons
 * closed it. Its text is read from the application resources when it is built. Each click handler
 * first sets ResetToFactorySettingsComplete and then raises ButtonClicked with a result, so a
 * listener that reads the flag inside its handler already sees the new value.
 */
using AbGui.Controls.Dialogs.AbMessageBox.Interfaces;
using System.Windows;
using System.Windows.Controls;

namespace AntiRansomware.ABCoreViewsNoMVVM
{
    public partial class ResetMessageView : UserControl, IAbMessageBoxResultCommand
    {
        /*      Shows a MessageBox that an Reset was triggered     */

        public ResetMessageView()
        {
            InitializeComponent();

            // The resource key must exist, because a missing key gives null and ToString would
            // then throw.
            ResetAntiRansomware.Text = Application.Current.Resources[
                "AntiRansomware.ResetMessageViewCS.ResetTheAntiRansomware"]
                .ToString();
        }
                       
      #region IAbMessageBoxResultCommand Members

      /// <summary>
      /// The click handlers invoke this directly, so a subscriber must be attached before any
      /// button is clicked.
      /// </summary>
      public event ButtonClicked ButtonClicked;

      #endregion

        // is used on the MessageView above to get informed on how the window was closed
        public bool ResetToFactorySettingsComplete { get; set; }

        public int MyProperty { get; set; }

        private void ButtonAbort_Click(object sender, RoutedEventArgs e)
        {
            ResetToFactorySettingsComplete = false;
            ButtonClicked(sender, new MessageBoxResultArgs(MessageBoxResult.No));
        }

        private void ButtonWhitelist_Click(object sender, RoutedEventArgs e)
        {
            ResetToFactorySettingsComplete = false;
            // Whitelist and Complete both report OK, and only the flag set just before tells them
            // apart; Abort reports No.
            ButtonClicked(sender, new MessageBoxResultArgs(MessageBoxResult.OK));
        }

        private void ButtonComplete_Click(object sender, RoutedEventArgs e)
        {
            ResetToFactorySettingsComplete = true;
            ButtonClicked(sender, new MessageBoxResultArgs(MessageBoxResult.OK));
        }
    }
}
