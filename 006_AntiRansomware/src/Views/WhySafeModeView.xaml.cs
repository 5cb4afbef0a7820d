/*
 * Initializes a WPF user control, building its visual content from the associated XAML markup.
 */
using System.Windows.Controls;

namespace AntiRansomware.Views
{
    /// <summary>
    /// Interaktionslogik für WhySafeModeView.xaml
    /// </summary>
    public partial class WhySafeModeView : UserControl
    {
        public WhySafeModeView()
        {
            InitializeComponent();
        }
    }
}
