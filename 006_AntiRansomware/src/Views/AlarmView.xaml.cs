/*
 * Builds a WPF user control whose content and layout come from its XAML markup.
 */
using System.Windows.Controls;

namespace AntiRansomware.Views
{
    /// <summary>
    /// Interaktionslogik für AlarmView.xaml
    /// </summary>
    public partial class AlarmView : UserControl
    {
        public AlarmView()
        {
            InitializeComponent();
        }
    }
}
