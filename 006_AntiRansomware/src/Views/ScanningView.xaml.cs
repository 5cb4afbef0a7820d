namespace AntiRansomware.Views
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for ScanningView.xaml
    /// </summary>
    public partial class ScanningView
    {
        public ScanningView()
        {
            // Loads ScanningView.xaml; the base class comes from the generated partial for that
            // markup.
            InitializeComponent();
        }
    }
}
