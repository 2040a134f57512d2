using Avalonia.Controls;

namespace CalneMex.Views;

public partial class MainWindow : Window
{
    /// <summary>
    /// Only loads the XAML; the data context is assigned by App.
    /// </summary>
    public MainWindow()
    {
        InitializeComponent();
    }
}
