/*
 * Holds a single bindable IsDemo flag for the main window.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace CalneMex.ViewModels
{
    public partial class MainWindowViewModel : ViewModelBase
    {
        [ObservableProperty]
        public  bool isDemo;

    }
}
