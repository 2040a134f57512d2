/*
 * Dialog for offline activation. It shows this machine's hardware ID from TLLInterface and lets
 * the user copy that ID or the activation e-mail to the clipboard. The user picks a license file,
 * which is passed to ActivateOffline. Success closes the window with Ok. A missing file choice or
 * a refusal is reported in a MessageBox over this window, and the window stays open. The two
 * embedded views come from MainViewModel.Instance and are released when the window closes.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Platform.Storage;
using CalneMex.AppUtilities;
using CalneMex.Helpers;
using CalneMex.ViewModels;
using TLL;

namespace CalneMex.Views;

public partial class OfflineLicenseWindow : Window
{
    private readonly TLLInterface tlli;
    private readonly OfflineLicenseViewModel model;

    public Enums.DialogResult Result { get; private set; }

    public OfflineLicenseWindow(TLLInterface tlli)
    {
        InitializeComponent();
        this.tlli = tlli;
        DataContext = model = new OfflineLicenseViewModel { HardwareID = tlli.GetHardwareID() };
        StepsView.Content = MainViewModel.Instance.GetUserControl("HowToActivate");
        LicenseView.Content = MainViewModel.Instance.GetUserControl("EnterpriseLicense");
        // A control has one parent: the registered views are given back for the next window.
        Closed += (_, _) => StepsView.Content = LicenseView.Content = null;
    }

    private async void CopyHardwareIDBtn_Click(object? sender, RoutedEventArgs e)
    {
        // The copied flag is set only after the clipboard write has finished; the null-forgiving
        // operators mean a missing TopLevel or clipboard throws here.
        await App.TopLevel!.Clipboard!.SetTextAsync(model.HardwareID);
        model.IsHardwareIDCopied = true;
    }

    private async void CopyActivationEmailBtn_Click(object? sender, RoutedEventArgs e)
    {
        await App.TopLevel!.Clipboard!.SetTextAsync(model.ActivationEmail);
        model.IsActivationEmailCopied = true;
    }

    private async void BrowseBtn_Click(object? sender, RoutedEventArgs e)
    {
        var files = await App.TopLevel!.StorageProvider.OpenFilePickerAsync(new FilePickerOpenOptions { Title = "Select License File" });
        // A cancelled picker returns no files and leaves any earlier path in place; if several are
        // returned, only the first is used.
        if (files.Count > 0)
        {
            model.LicenseFilePath = files[0].Path.LocalPath;
        }
    }

    private async void ActivateBtn_Click(object? sender, RoutedEventArgs e)
    {
        if (string.IsNullOrEmpty(model.LicenseFilePath))
        {
            await MessageBox.ShowAsync(this, "Please select the license file.", "Message", buttonType: MessageBox.MessageBoxButton.OK);
            return;
        }
        if (tlli.ActivateOffline(model.LicenseFilePath, out var message))
        {
            Result = Enums.DialogResult.Ok;
            Close();
        }
        else
        {
            await MessageBox.ShowAsync(this, message, "Message", buttonType: MessageBox.MessageBoxButton.OK);
        }
    }

    private void CancelBtn_Click(object? sender, RoutedEventArgs e)
    {
        Result = Enums.DialogResult.Cancel;
        Close();
    }
}
