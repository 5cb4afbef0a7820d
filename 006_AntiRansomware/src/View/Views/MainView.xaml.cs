using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;

namespace AntiRansomware.View.Views
{
    /// <summary>
    /// Interaktionslogik für MainView.xaml
    /// </summary>
    public partial class MainView : UserControl
    {
        /// <summary>
        ///     Default constructor
        /// </summary>
        public MainView()
        {
            // Loads the layout from the XAML; named elements stay null until this has run.
            InitializeComponent();
        }
    }
}
