using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System;

namespace CalneMex.ViewModels;

public partial class AboutWindowViewModel : ViewModelBase
{
    [ObservableProperty]
    private string _productName = "NordeLix PST Attachment Extractor";

    [ObservableProperty]
    private string _version = "3.2.0";

    [ObservableProperty]
    private string _copyright = "© 2024 NordeLix Software (P) LTD. All rights reserved";

    public AboutWindowViewModel()
    {
    }

    /// <summary>
    /// Generates WebsiteTileClickedCommand. Setting UseShellExecute to true lets the shell resolve
    /// the address to the registered browser rather than treating it as an executable path.
    /// </summary>
    [RelayCommand]
    public void WebsiteTileClicked(object sender)
    {
        try
        {
            // Open the vendor website
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
            {
                FileName = "https://www.vendor-site.example",
                UseShellExecute = true
            });
        }
        catch (Exception ex)
        {
        }
    }

    [RelayCommand]
    public void SalesTileClicked(object sender)
    {
        try
        {
            // Open email client for sales
            var email = "sales@vendor-site.example";
            // The mailto: scheme makes the shell open the default mail client with this address as
            // recipient.
            var mailtoLink = $"mailto:{email}";

            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
            {
                FileName = mailtoLink,
                UseShellExecute = true
            });
        }
        catch (Exception ex)
        {
        }
    }

    [RelayCommand]
    public void SupportTileClicked(object sender)
    {
        try
        {
            // Open email client for support
            var email = "support@vendor-site.example";
            var mailtoLink = $"mailto:{email}";

            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
            {
                FileName = mailtoLink,
                UseShellExecute = true
            });
        }
        catch (Exception ex)
        {
        }
    }

    [RelayCommand]
    private void OpenLink(string link)
    {
        // A null command parameter skips the launch entirely, so a binding without a parameter
        // does nothing.
        if (link != null)
        {
            try
            {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
                {
                    FileName = link,
                    UseShellExecute = true
                });
            }
            catch (Exception ex)
            {
            }
        }
    }
}
