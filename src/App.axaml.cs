/*
 * Starts the Avalonia application. It loads the XAML, then builds the root view for the lifetime
 * the platform supplies: a MainWindow on desktop or a MainView in single-view mode, each given a
 * new MainViewModel. The matching top-level is kept in the static TopLevel property.
 */
using Avalonia;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Data.Core.Plugins;
using Avalonia.Markup.Xaml;
using CalneMex.Views;

namespace CalneMex;

public partial class App : Application
{
    public static Avalonia.Controls.TopLevel? TopLevel { get; private set; }

    public override void Initialize()
    {
        AvaloniaXamlLoader.Load(this);
    }

    public override void OnFrameworkInitializationCompleted()
    {
        // Drops the first entry in Avalonia's binding data validators before any view is created.
        BindingPlugins.DataValidators.RemoveAt(0);
        this.Name = "NordeLix PST Attachment Extractor";

        if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
        {
            desktop.MainWindow = new Views.MainWindow
            {
                DataContext = new ViewModels.MainViewModel()
            };

            TopLevel = Avalonia.Controls.TopLevel.GetTopLevel(desktop.MainWindow);
        }
        else if (ApplicationLifetime is ISingleViewApplicationLifetime singleViewPlatform)
        {
            singleViewPlatform.MainView = new Views.MainView
            {
                DataContext = new ViewModels.MainViewModel()
            };
            TopLevel = Avalonia.Controls.TopLevel.GetTopLevel(singleViewPlatform.MainView);
        }
        base.OnFrameworkInitializationCompleted();
    }
}
