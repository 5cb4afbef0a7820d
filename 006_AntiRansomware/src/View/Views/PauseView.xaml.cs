using AntiRansomware.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;

namespace AntiRansomware.View.Views
{
    /// <summary>
    /// Interaktionslogik für PauseView.xaml
    /// </summary>
    public partial class PauseView : UserControl
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public PauseView()
        {
            // Loads the layout from the XAML, which wires up the drop-down handler below.
            InitializeComponent();
        }

        /// <summary>
        ///     This event in invoked when the user selects the open duration
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BreakDurationCombobox_DropDownOpened(object sender, EventArgs e)
        {
            // The sender is the combo box, so the view is this one.
            PauseView view = this;

            if(view != null)
            {
                // A DataContext other than a PauseViewModel leaves TimeSelected untouched.
                PauseViewModel model = (view.DataContext as PauseViewModel);

                if(model != null)
                {
                    model.TimeSelected = true;
                }
            }
        }
    }
}
