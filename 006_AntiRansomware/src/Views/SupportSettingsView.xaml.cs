using System.Windows.Controls;

namespace AntiRansomware.Views
{
    public partial class SupportSettingsView : UserControl
    {
        public SupportSettingsView()
        {
            InitializeComponent();
        }
    }
}
