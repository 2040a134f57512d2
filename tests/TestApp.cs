using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Automation.Provider;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Headless;
using Avalonia.LogicalTree;
using CalneMex.ViewModels;
using CalneMex.Views;

[assembly: Avalonia.Headless.AvaloniaTestApplication(typeof(CalneMex.Tests.TestApp))]
// One App for the whole run, as the program has one.
[assembly: Avalonia.Headless.AvaloniaTestIsolation(Avalonia.Headless.AvaloniaTestIsolationLevel.PerAssembly)]

namespace CalneMex.Tests;

/// <summary>
/// Runs the real App headless, with the desktop lifetime that App looks for (the headless platform sets none).
/// </summary>
public static class TestApp
{
    public static AppBuilder BuildAvaloniaApp()
        => AppBuilder.Configure<DesktopApp>().UseHeadless(new AvaloniaHeadlessPlatformOptions());

    private class DesktopApp : App
    {
        public override void RegisterServices()
        {
            ApplicationLifetime = new ClassicDesktopStyleApplicationLifetime { ShutdownMode = ShutdownMode.OnExplicitShutdown };
            base.RegisterServices();
        }
    }

    public static string Sample(string name)
    {
        var folder = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(folder, "CalneMex.slnx")))
        {
            folder = Path.GetDirectoryName(folder)!;
        }
        return Path.GetFullPath(Path.Combine(folder, "..", "shared", "data", name));
    }

    /// <summary>
    /// A main window as App makes it, shown.
    /// </summary>
    public static MainWindow OpenMainWindow(out MainViewModel model)
    {
        var window = new MainWindow { DataContext = model = new MainViewModel() };
        window.Show();
        return window;
    }

    public static Button FindButton(Control root, string text)
        => root.GetLogicalDescendants().OfType<Button>()
            .First(b => b.Content as string == text || ToolTip.GetTip(b) as string == text
                || b.GetLogicalDescendants().OfType<TextBlock>().Any(t => t.Text == text));

    /// <summary>
    /// Clicks the button as a user would: its Click handlers and its command.
    /// </summary>
    public static void Press(Control root, string text)
        => ((IInvokeProvider)ControlAutomationPeer.CreatePeerForElement(FindButton(root, text))).Invoke();

    /// <summary>
    /// Waits for the window that the owner shows as a dialog.
    /// </summary>
    public static async Task<T> Dialog<T>(Window owner) where T : Window
    {
        for (var tries = 0; tries < 1500; tries++)
        {
            if (owner.OwnedWindows.LastOrDefault(w => w.GetType() == typeof(T)) is T dialog)
            {
                return dialog;
            }
            await Task.Delay(20);
        }
        throw new TimeoutException($"No {typeof(T).Name} was shown.");
    }

    /// <summary>
    /// Waits for a message box, returns its text and closes it with OK.
    /// </summary>
    public static async Task<string> CloseMessage(Window owner)
    {
        var message = await Dialog<Window>(owner);
        var text = message.GetLogicalDescendants().OfType<TextBlock>().First().Text!;
        Press(message, "OK");
        return text;
    }
}
