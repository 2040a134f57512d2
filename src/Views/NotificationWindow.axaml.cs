/*
 * Two-button dialog whose Result tells the opener whether the user chose Continue (Ok) or Cancel.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using CalneMex.Helpers;
using CalneMex.ViewModels;

namespace CalneMex.Views;

public partial class NotificationWindow : Window
{
    public Enums.DialogResult Result { get; private set; }

    public NotificationWindow()
    {
        InitializeComponent();
    }

    /// <summary>
    /// The view model serves the Buy Now button.
    /// </summary>
    public NotificationWindow(MainViewModel viewModel) : this()
    {
        // The chained parameterless constructor has already loaded the markup by the time the data
        // context is set here.
        DataContext = viewModel;
    }

    private void ContinueBtn_Click(object? sender, RoutedEventArgs e)
    {
        Result = Enums.DialogResult.Ok;
        Close();
    }

    private void CancelBtn_Click(object? sender, RoutedEventArgs e)
    {
        Result = Enums.DialogResult.Cancel;
        Close();
    }
}
