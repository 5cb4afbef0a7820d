using System.Windows.Controls;

namespace AntiRansomware.Views
{
    /// <summary>
    /// Interaktionslogik für SupportSettingsView.xaml
    /// </summary>
    public partial class SupportSettingsView : UserControl
    {
        public SupportSettingsView()
        {
            // Only loads the controls declared in its XAML; no logic here.
            InitializeComponent();
        }
    }
}
