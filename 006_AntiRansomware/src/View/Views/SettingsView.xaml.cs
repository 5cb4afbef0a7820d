using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;

namespace AntiRansomware.View.Views
{
    /// <summary>
    /// Interaktionslogik für SettingsView.xaml
    /// </summary>
    public partial class SettingsView : UserControl
    {
        /// <summary>
        ///     Default constructor
        /// </summary>
        public SettingsView()
        {
            // Loads the layout from the XAML; named elements stay null until this has run.
            InitializeComponent();
        }
    }
}
