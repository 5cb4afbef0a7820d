/*
 * Instantiates a WPF user control whose visual tree is built from its XAML markup.
 */
using System.Windows.Controls;

namespace AntiRansomware.Views
{
    /// <summary>
    ///     Interaktionslogik für SafemodeView.xaml
    /// </summary>
    public partial class SafemodeView : UserControl
    {
        public SafemodeView()
        {
            InitializeComponent();
        }
    }
}
