using System.Windows.Controls;

namespace AntiRansomware.Views
{
    /// <summary>
    ///     Interaction logic for WhatCanIDoView.xaml
    /// </summary>
    public partial class WhatCanIDoView : UserControl
    {
        #region construction and destruction

        /// <summary>
        ///     Default constructor
        /// </summary>
        public WhatCanIDoView()
        {
            // Loads the layout from the XAML; named elements stay null until this has run.
            InitializeComponent();
        }

        #endregion
    }
}
