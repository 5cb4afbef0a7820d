using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;

namespace AntiRansomware.View.Views
{
    /// <summary>
    /// Interaktionslogik für SafemodeView.xaml
    /// </summary>
    public partial class SafemodeView : UserControl
    {
        /// <summary>
        ///     Default constructor
        /// </summary>
        public SafemodeView()
        {
            // Loads the layout from the XAML; named elements stay null until this has run.
            InitializeComponent();
        }
    }
}
