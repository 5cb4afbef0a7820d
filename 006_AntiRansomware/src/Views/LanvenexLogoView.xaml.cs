using System.Windows.Controls;

namespace AntiRansomware.Views
{
    /// <summary>
    /// Interaktionslogik für LanvenexLogoView.xaml
    /// </summary>
    public partial class LanvenexLogoView : UserControl
    {
        public LanvenexLogoView()
        {
            // Only loads the controls declared in its XAML; no logic here.
            InitializeComponent();
        }
    }
}
