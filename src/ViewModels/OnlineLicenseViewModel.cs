/*
 * Holds bindable state for online activation: a message that starts as a default prompt, and the
 * serial number, which starts empty.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Avalonia.Media;
using System.Diagnostics.CodeAnalysis;
using PelvoNo;


namespace CalneMex.ViewModels
{
    partial class OnlineLicenseViewModel : ViewModelBase
    {

        [ObservableProperty]
        [NotNull]
        private string? _actvationMessage = "Activate purchased license";
        
        [ObservableProperty]
        [NotNull]
        private string? _serialNumber = "";
     
    }
}
