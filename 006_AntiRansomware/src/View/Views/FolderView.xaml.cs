using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;

namespace AntiRansomware.View.Views
{
    /// <summary>
    /// Interaktionslogik für FolderView.xaml
    /// </summary>
    public partial class FolderView : UserControl
    {
        /// <summary>
        ///     Default constructor
        /// </summary>
        public FolderView()
        {
            // Loads the layout from the XAML; named elements stay null until this has run.
            InitializeComponent();
        }
    }
}
