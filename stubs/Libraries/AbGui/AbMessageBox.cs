// Stand-in for the maker's AbGui library (no registry serves it): its message box.
using System.Windows;
using AbGui.Controls.Dialogs.AbMessageBox.Enums;
using AbGui.Controls.Dialogs.AbMessageBox.Interfaces;

namespace AbGui.Controls.Dialogs.AbMessageBox
{
    public static class AbMessageBox
    {
        public static MessageBoxResult ShowDialog(string message, string caption, MessageBoxButton button, AbMessageBoxImage image)
        {
            return MessageBox.Show(message, caption ?? string.Empty, button,
                image == AbMessageBoxImage.Warning ? MessageBoxImage.Warning : MessageBoxImage.Information);
        }

        /// <summary>
        /// Shows the content in a dialog that closes with the result its ButtonClicked reports.
        /// </summary>
        public static MessageBoxResult ShowDialog(IAbMessageBoxResultCommand content)
        {
            var result = MessageBoxResult.None;
            var window = new Window
            {
                Content = content,
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            };
            content.ButtonClicked += (sender, e) =>
            {
                result = e.Result;
                window.Close();
            };
            window.ShowDialog();
            return result;
        }
    }
}

namespace AbGui.Controls.Dialogs.AbMessageBox.Enums
{
    public enum AbMessageBoxImage
    {
        Warning,
        Information
    }
}

namespace AbGui.Controls.Dialogs.AbMessageBox.Interfaces
{
    public delegate void ButtonClicked(object sender, MessageBoxResultArgs e);

    public interface IAbMessageBoxResultCommand
    {
        event ButtonClicked ButtonClicked;
    }

    public class MessageBoxResultArgs : System.EventArgs
    {
        public MessageBoxResultArgs(MessageBoxResult result)
        {
            Result = result;
        }

        public MessageBoxResult Result { get; }
    }
}
