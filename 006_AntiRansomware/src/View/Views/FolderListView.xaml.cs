using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;

namespace AntiRansomware.View.Views
{
    /// <summary>
    /// Interaktionslogik für FolderListView.xaml
    /// </summary>
    public partial class FolderListView : UserControl
    {
        /// <summary>
        ///     Default constructor
        /// </summary>
        public FolderListView()
        {
            // Loads the layout from the XAML; named elements stay null until this has run.
            InitializeComponent();
        }
    }
}
