using System.Windows.Controls;

namespace AntiRansomware.Views
{
    /// <summary>
    ///     Interaction logic for ChangedFilesView.xaml
    /// </summary>
    public partial class ChangedFilesView : UserControl
    {
        #region construction and destruction

        /// <summary>
        ///     Default constructor
        /// </summary>
        public ChangedFilesView()
        {
            // Loads the layout from the XAML; named elements stay null until this has run.
            InitializeComponent();
        }

        #endregion
    }
}
