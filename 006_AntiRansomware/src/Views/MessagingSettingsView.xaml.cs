using System.Windows.Controls;

namespace AntiRansomware.Views
{
    /// <summary>
    /// Interaktionslogik für MessagingSettingsView.xaml
    /// </summary>
    public partial class MessagingSettingsView : UserControl
    {
        public MessagingSettingsView()
        {
            // Only loads the controls declared in its XAML; no logic here.
            InitializeComponent();
        }
    }
}
