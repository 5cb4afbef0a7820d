// Stand-in for the maker's AbDefault library (no registry serves it): the notice that a function is
// limited in the trial version. It only tells so; it unlocks nothing.
using System.Windows;
using System.Windows.Controls;
using AbCommons.Models;

namespace AbDefault.View.Controls.TrialScreen
{
    public class TrialFunctionLimitationScreenWindow : Window
    {
        public TrialFunctionLimitationScreenWindow(AppInformation appInformation)
        {
            Title = appInformation.AppName;
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            var ok = new Button { Content = "OK", IsDefault = true, IsCancel = true, Margin = new Thickness(10), Width = 80 };
            var panel = new StackPanel();
            panel.Children.Add(new TextBlock
            {
                Text = AbstractApplication.Language.GetTranslation("AbDefault.TrialFunctionLimitation"),
                Margin = new Thickness(20),
                TextWrapping = TextWrapping.Wrap,
                MaxWidth = 400
            });
            panel.Children.Add(ok);
            Content = panel;
        }
    }
}
