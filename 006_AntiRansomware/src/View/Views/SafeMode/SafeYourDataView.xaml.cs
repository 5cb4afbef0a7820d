using System.Windows.Controls;

namespace AntiRansomware.View.Views.SafeMode
{
    /// <summary>
    ///     Interaction logic for SafeYourDataView.xaml
    /// </summary>
    public partial class SafeYourDataView : UserControl
    {
        #region construction and destruction

        /// <summary>
        ///     Default constructor
        /// </summary>
        public SafeYourDataView()
        {
            // Loads the layout from the XAML; named elements stay null until this has run.
            InitializeComponent();
        }

        #endregion
    }
}
