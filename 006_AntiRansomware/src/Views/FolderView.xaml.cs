/*
 * Constructs a WPF user control, leaving its appearance to the accompanying XAML markup.
 */
using System.Windows.Controls;

namespace AntiRansomware.Views
{
    /// <summary>
    ///     Interaktionslogik für FolderView.xaml
    /// </summary>
    public partial class FolderView : UserControl
    {
        public FolderView()
        {
            InitializeComponent();
        }
    }
}
