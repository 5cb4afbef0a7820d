/*
 * Provides the code-behind of a WPF user control; construction loads its XAML content.
 */
using System.Windows.Controls;

namespace AntiRansomware.Views
{
    /// <summary>
    /// Interaktionslogik für SafeYourDataView.xaml
    /// </summary>
    public partial class SafeYourDataView : UserControl
    {
        public SafeYourDataView()
        {
            InitializeComponent();
        }
    }
}
