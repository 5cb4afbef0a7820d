using System.Windows.Controls;

namespace AntiRansomware.Views
{
    public partial class SettingsSwitchView : UserControl
    {
        public SettingsSwitchView()
        {
            InitializeComponent();
        }
    }
}
