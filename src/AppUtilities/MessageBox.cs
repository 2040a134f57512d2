/*
 * Builds and shows a modal message window with wrapped text above a right-aligned OK button. The
 * window is sized to its content and centred on the owner. The returned task completes when the
 * window closes, so callers can await the user's acknowledgement before going on.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Media;
using System.Threading.Tasks;

namespace CalneMex.AppUtilities;

/// <summary>
/// A small modal window over its owner with a title, a text and an OK button.
/// </summary>
public static class MessageBox
{
    public enum MessageBoxButton
    {
        OK
    }

    public static Task ShowAsync(Window owner, string text, string title, MessageBoxButton buttonType = MessageBoxButton.OK)
    {
        // Without MaxWidth on the text, SizeToContent would let a long message widen the window
        // instead of wrapping it.
        var okButton = new Button { Content = "OK", HorizontalAlignment = HorizontalAlignment.Right, HorizontalContentAlignment = HorizontalAlignment.Center, MinWidth = 80 };
        var window = new Window
        {
            Title = title,
            SizeToContent = SizeToContent.WidthAndHeight,
            WindowStartupLocation = WindowStartupLocation.CenterOwner,
            CanResize = false,
            Content = new StackPanel
            {
                Margin = new Thickness(20),
                Spacing = 20,
                Children =
                {
                    new TextBlock { Text = text, TextWrapping = TextWrapping.Wrap, MaxWidth = 400 },
                    okButton
                }
            }
        };
        // Closing the window is what completes the task that ShowDialog returns.
        okButton.Click += (_, _) => window.Close();
        return window.ShowDialog(owner);
    }
}
