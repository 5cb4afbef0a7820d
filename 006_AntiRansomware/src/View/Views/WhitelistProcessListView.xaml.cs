using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;

namespace AntiRansomware.View.Views
{
    /// <summary>
    /// Interaktionslogik für WhitelistProcessListView.xaml
    /// </summary>
    public partial class WhitelistProcessListView : UserControl
    {
        /// <summary>
        ///     Default constructor
        /// </summary>
        public WhitelistProcessListView()
        {
            // Loads the layout from the XAML; named elements stay null until this has run.
            InitializeComponent();
        }
    }
}
