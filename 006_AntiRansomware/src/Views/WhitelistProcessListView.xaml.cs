/*
 * Sets up a WPF user control; its constructor reads in the controls declared in XAML markup.
 */
using System.Windows.Controls;

namespace AntiRansomware.Views
{
    /// <summary>
    /// Interaktionslogik für WhitelistProcessListView.xaml
    /// </summary>
    public partial class WhitelistProcessListView : UserControl
    {
        public WhitelistProcessListView()
        {
            InitializeComponent();
        }
    }
}
