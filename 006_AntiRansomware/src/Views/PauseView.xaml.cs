using AntiRansomware.ViewModels;
using System;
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
            // The markup wires the drop-down event to the handler below, so loading it must come
            // first.
            InitializeComponent();
        }

        /// <summary>
        ///     This event in invoked when the user selects the open duration
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BreakDurationCombobox_DropDownOpened(object sender, EventArgs e)
        {
            // A DataContext other than a PauseViewModel leaves TimeSelected untouched.
            PauseViewModel model = (DataContext as PauseViewModel);

            if(model != null)
            {
                // This is set each time the drop-down opens, even if the user then closes it
                // without choosing a duration.
                model.TimeSelected = true;
            }
        }
    }
}
