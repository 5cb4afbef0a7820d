namespace AntiRansomware.Views
{
    /// <summary>
    ///     Interaktionslogik für MainView.xaml
    /// </summary>
    public partial class MainView
    {
        public MainView()
        {
            InitializeComponent();
            // The app hides the window on closing and sets it as its main window once loaded.
            Closing += (sender, e) => Model.MainViewClosingProxy(sender, e);
            // Each handler reads Model when its event fires, so DataContext may be assigned after
            // construction.
            Loaded += (sender, e) => Model.MainViewLoadedProxy(sender, e);
            ContentRendered += (sender, e) => Model.MainViewRenderedProxy(sender, e);
            KeyDown += (sender, e) => Model.OnKeyDown(e);
        }

        /// <summary>
        /// This is a direct cast: a DataContext of another type throws, and a null one makes every
        /// handler throw.
        /// </summary>
        private AntiRansomware.ViewModels.MainViewModel Model => (AntiRansomware.ViewModels.MainViewModel)DataContext;
    }
}
