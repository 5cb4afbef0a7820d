using System.Windows.Controls;

namespace AntiRansomware.Views
{
    public partial class ProgramSettingsView : UserControl
    {
        public ProgramSettingsView()
        {
            InitializeComponent();
        }
    }
}
