/*
 * Creates a WPF user control; the constructor loads the elements and bindings declared in XAML.
 */
using System.Windows.Controls;

namespace AntiRansomware.Views
{
    /// <summary>
    /// Interaktionslogik für FolderListView.xaml
    /// </summary>
    public partial class FolderListView : UserControl
    {
        public FolderListView()
        {
            InitializeComponent();
        }
    }
}
