using System.Windows.Controls;

namespace AntiRansomware.Views
{
    public partial class LanvenexLogoView : UserControl
    {
        public LanvenexLogoView()
        {
            InitializeComponent();
        }
    }
}
