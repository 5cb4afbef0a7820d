/*
 * Creates a WPF user control and, in its constructor, loads the layout defined in XAML.
 */
using System.Windows.Controls;

namespace AntiRansomware.Views
{
    /// <summary>
    /// Interaktionslogik für UseYoureVirusScannerView.xaml
    /// </summary>
    public partial class UseYoureVirusScannerView : UserControl
    {
        public UseYoureVirusScannerView()
        {
            InitializeComponent();
        }
    }
}
