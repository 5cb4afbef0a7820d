using System.Windows.Controls;

namespace AntiRansomware.Views
{
    /// <summary>
    /// Interaktionslogik für PauseView.xaml
    /// </summary>
    public partial class PauseView : UserControl
    {
        public PauseView()
        {
        }
    }
}
