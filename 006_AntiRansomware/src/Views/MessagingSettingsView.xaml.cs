using System.Windows.Controls;

namespace AntiRansomware.Views
{
    public partial class MessagingSettingsView : UserControl
    {
        public MessagingSettingsView()
        {
            InitializeComponent();
        }
    }
}
