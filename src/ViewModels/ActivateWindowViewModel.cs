/*
 * Holds the activation prompt and the entered serial number, which starts empty, as
 * toolkit-generated observable properties.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace CalneMex.ViewModels;

internal partial class ActivateWindowViewModel : ViewModelBase
{
    [ObservableProperty]
    private string _actvationMessage = "Activate purchased license";

    [ObservableProperty]
    private string _serialNumber = "";

    public ActivateWindowViewModel()
    { }
}
