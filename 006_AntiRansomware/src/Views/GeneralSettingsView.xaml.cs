using System.Windows.Controls;

namespace AntiRansomware.Views
{
    /// <summary>
    /// Interaktionslogik für GeneralSettingsView.xaml
    /// </summary>
    public partial class GeneralSettingsView : UserControl
    {
        public GeneralSettingsView()
        {
            // Only loads the controls declared in its XAML; no logic here.
            InitializeComponent();
        }
    }
}
