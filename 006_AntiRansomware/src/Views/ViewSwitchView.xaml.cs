/*
 * Constructs a WPF user control by loading the element tree described in its XAML file.
 */
using System.Windows.Controls;

namespace AntiRansomware.Views
{
    /// <summary>
    /// Interaktionslogik für ViewSwitchView.xaml
    /// </summary>
    public partial class ViewSwitchView : UserControl
    {
        public ViewSwitchView()
        {
            InitializeComponent();
        }
    }
}
