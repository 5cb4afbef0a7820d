using System.Windows.Controls;

namespace AntiRansomware.View.Views.SafeMode
{
    /// <summary>
    ///     Interaction logic for WhySafeModeView.xaml
    /// </summary>
    public partial class WhySafeModeView : UserControl
    {
        #region construction and destruction

        /// <summary>
        ///     Default constructor
        /// </summary>
        public WhySafeModeView()
        {
            // Loads the layout from the XAML; named elements stay null until this has run.
            InitializeComponent();
        }

        #endregion
    }
}
