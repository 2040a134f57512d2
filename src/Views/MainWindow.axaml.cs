using Avalonia.Controls;
using CalneMex.Helpers;
using TLL;

namespace CalneMex.Views;

public partial class MainWindow : Window
{
    public TLLInterface tlli { get; } = new TLLInterface(TLLIntegrationHelper.InitChunk);

    /// <summary>
    /// Demo mode unless the licensing library reports a licence.
    /// </summary>
    public bool IsDemo => !tlli.IsLicensed();

    /// <summary>
    /// Set once an activation has succeeded.
    /// </summary>
    public bool Exit { get; set; }

    /// <summary>
    /// Only loads the XAML; the data context is assigned by App.
    /// </summary>
    public MainWindow()
    {
        InitializeComponent();
    }
}
