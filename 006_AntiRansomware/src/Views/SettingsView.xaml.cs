/*
 * Builds a WPF user control; its displayed elements are declared in XAML and loaded here.
 */
using System.Windows.Controls;
using AntiRansomware.ViewModels;

namespace AntiRansomware.Views
{
    /// <summary>
    ///     Interaktionslogik für SettingsView.xaml
    /// </summary>
    public partial class SettingsView : UserControl
    {
        public SettingsView()
        {
            InitializeComponent();
        }
    }
}
