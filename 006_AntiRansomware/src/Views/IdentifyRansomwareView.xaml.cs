/*
 * Initializes a WPF user control from its XAML definition.
 */
using System.Windows.Controls;

namespace AntiRansomware.Views
{
    /// <summary>
    /// Interaktionslogik für IdentifyRansomwareView.xaml
    /// </summary>
    public partial class IdentifyRansomwareView : UserControl
    {
        public IdentifyRansomwareView()
        {
            // Parses the compiled XAML markup and attaches the resulting elements to this
            // instance.
            InitializeComponent();
        }
    }
}
