using System.Windows.Controls;

namespace AntiRansomware.Views
{
    /// <summary>
    /// Interaktionslogik für SettingsSwitchView.xaml
    /// </summary>
    public partial class SettingsSwitchView : UserControl
    {
        public SettingsSwitchView()
        {
            // Only loads the controls declared in its XAML; no logic here.
            InitializeComponent();
        }
    }
}
