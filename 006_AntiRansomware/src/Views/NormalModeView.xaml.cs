/*
 * Sets up a WPF user control by loading its layout from the XAML file.
 */
using System.Windows.Controls;

namespace AntiRansomware.Views
{
    /// <summary>
    /// Interaktionslogik für NormalModeView.xaml
    /// </summary>
    public partial class NormalModeView : UserControl
    {
        public NormalModeView()
        {
            InitializeComponent();
        }
    }
}
