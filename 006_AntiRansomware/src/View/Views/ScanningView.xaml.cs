using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;

namespace AntiRansomware.View.Views
{
    /// <summary>
    /// Interaktionslogik für ScanningView.xaml
    /// </summary>
    public partial class ScanningView : UserControl
    {
        /// <summary>
        ///     Default constructor
        /// </summary>
        public ScanningView()
        {
            // Loads the layout from the XAML; named elements stay null until this has run.
            InitializeComponent();
        }
    }
}
