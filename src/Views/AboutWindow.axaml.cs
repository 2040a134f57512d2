/*
 * About window that binds to a fresh AboutWindowViewModel.
 */
using Avalonia.Controls;
using CalneMex.ViewModels;

namespace CalneMex.Views;

public partial class AboutWindow : Window
{
    public AboutWindow()
    {
        InitializeComponent();
        DataContext = new AboutWindowViewModel();
    }
}
