/*
 * Holds bindable state for offline activation: a contact email, a hardware ID, and a selected
 * license file path. It also has two flags that mark whether the ID or the email has been copied.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Avalonia.Media;
using System.Diagnostics.CodeAnalysis;
using PelvoNo;


namespace CalneMex.ViewModels
{
    partial class OfflineLicenseViewModel : ViewModelBase
    {
       
       
        [ObservableProperty]
        [NotNull]
        private string? _activationEmail = "support@vendor.example";
       
        
        [ObservableProperty]
        [NotNull]
        private string? _hardwareID = "";
       
       
        [ObservableProperty]
        [NotNull]
        private string? _licenseFilePath = "";
     
        /// <summary>
        /// Both copied flags start false until a copy action sets them.
        /// </summary>
        [ObservableProperty]
        private bool _isHardwareIDCopied = false;
       
      
        [ObservableProperty]
        private bool _isActivationEmailCopied = false;
       
    }
}
