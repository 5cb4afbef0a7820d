using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;

namespace AntiRansomware.Views
{
    /// <summary>
    /// Interaktionslogik für ExplanationView.xaml
    /// </summary>
    public partial class ExplanationView : UserControl
    {
        /// <summary>
        ///     Default constructor
        /// </summary>
        public ExplanationView()
        {
            // Loads the layout from the XAML; named elements stay null until this has run.
            InitializeComponent();
        }
    }
}
