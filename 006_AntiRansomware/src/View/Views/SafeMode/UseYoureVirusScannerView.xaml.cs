using System.Windows.Controls;

namespace AntiRansomware.View.Views.SafeMode
{
    /// <summary>
    ///     Interaction logic for UseYoureVirusScannerView.xaml
    /// </summary>
    public partial class UseYoureVirusScannerView : UserControl
    {
        #region construction and destruction

        /// <summary>
        ///     Default constructor
        /// </summary>
        public UseYoureVirusScannerView()
        {
            // Loads the layout from the XAML; named elements stay null until this has run.
            InitializeComponent();
        }

        #endregion
    }
}
