/*
 * Headless UI tests that open the main window and press its buttons by caption. Each then waits
 * for the owned dialog and reads the texts it shows. Each activation test runs twice in a row, so
 * that reopening the dialog after a refusal and a cancel is checked too, and the main window must
 * still be visible afterwards.
 */
using System.Linq;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Input.Platform;
using Avalonia.LogicalTree;
using CalneMex.ViewModels;
using CalneMex.Views;
using Xunit;
using static CalneMex.Tests.TestApp;

namespace CalneMex.Tests;

/// <summary>
/// The activation and About windows, opened from MainView's own buttons; the licence stand-in refuses.
/// </summary>
public class DialogTests
{
    /// <summary>
    /// Takes the first text block inside the embedded BasicLicenseView as the place where the
    /// activation message appears.
    /// </summary>
    private static string MessageOf(Window activate)
        => activate.GetLogicalDescendants().OfType<BasicLicenseView>().Single()
            .GetLogicalDescendants().OfType<TextBlock>().First().Text!;

    [AvaloniaFact]
    public async Task OnlineActivationAsksForASerialAndShowsTheRefusalEveryTime()
    {
        var window = OpenMainWindow(out _);
        // The second pass puts the license view, released by the first window's Closed handler,
        // into a new window.
        for (var time = 0; time < 2; time++)
        {
            Press(window, "Activate");
            var activate = await Dialog<ActivateWindow>(window);

            Press(activate, "Activate");
            Assert.Equal("Please enter the serial number.", MessageOf(activate));

            // Any non-empty serial reaches ActivateOnline, which refuses it with the server text
            // checked below.
            activate.GetLogicalDescendants().OfType<TextBox>().Single().Text = "1234-5678";
            Press(activate, "Activate");
            Assert.Contains("license server did not accept", MessageOf(activate));

            Press(activate, "Cancel");
            Assert.Equal(CalneMex.Helpers.Enums.DialogResult.Cancel, activate.Result);
        }
        Assert.True(window.IsVisible);
    }

    [AvaloniaFact]
    public async Task OfflineActivationCopiesTheHardwareIdAndAsksForTheFileEveryTime()
    {
        var window = OpenMainWindow(out _);
        for (var time = 0; time < 2; time++)
        {
            Press(window, "Offline Activation");
            var offline = await Dialog<OfflineLicenseWindow>(window);
            var copied = offline.GetLogicalDescendants().OfType<TextBlock>().First(t => t.Text == "Copied");
            Assert.False(copied.IsVisible);

            Press(offline, "Copy Hardware ID");
            // The clipboard must hold exactly the ID that TLLInterface computes, and the Copied
            // text turns visible only once the copy is done.
            Assert.Equal(window.tlli.GetHardwareID(), await App.TopLevel!.Clipboard!.TryGetTextAsync());
            Assert.True(copied.IsVisible);

            Press(offline, "Activate");
            Assert.Equal("Please select the license file.", await CloseMessage(offline));
            Press(offline, "Cancel");
        }
        Assert.True(window.IsVisible);
    }

    [AvaloniaFact]
    public async Task AboutShowsTheProductNameAndVersion()
    {
        var window = OpenMainWindow(out _);
        var expected = new AboutWindowViewModel();

        Press(window, "About Us");
        var about = await Dialog<AboutWindow>(window);

        var texts = about.GetLogicalDescendants().OfType<TextBlock>().Select(t => t.Text).ToList();
        Assert.Contains(expected.ProductName, texts);
        Assert.Contains($"Version {expected.Version}", texts);
    }
}
