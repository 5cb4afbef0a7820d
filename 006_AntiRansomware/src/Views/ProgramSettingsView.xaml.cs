using System.Windows.Controls;

namespace AntiRansomware.Views
{
    /// <summary>
    /// Interaktionslogik für ProgramSettingsView.xaml
    /// </summary>
    public partial class ProgramSettingsView : UserControl
    {
        public ProgramSettingsView()
        {
            // Only loads the controls declared in its XAML; no logic here.
            InitializeComponent();
        }
    }
}
