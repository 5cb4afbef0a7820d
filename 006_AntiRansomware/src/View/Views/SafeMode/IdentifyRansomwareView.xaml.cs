using System.Windows.Controls;

namespace AntiRansomware.View.Views.SafeMode
{
    /// <summary>
    ///     Interaction logic for IdentifyRansomwareView.xaml
    /// </summary>
    public partial class IdentifyRansomwareView : UserControl
    {
        #region construction and destruction

        /// <summary>
        ///     Default constructor
        /// </summary>
        public IdentifyRansomwareView()
        {
            // Loads the layout from the XAML; named elements stay null until this has run.
            InitializeComponent();
        }

        #endregion
    }
}
