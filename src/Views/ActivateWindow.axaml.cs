/*
 * Dialog for online activation. It checks that a serial number was entered, passes it to
 * TLLInterface.ActivateOnline, and either closes with Ok or shows the returned text through the
 * view model's message property. Cancel closes with Cancel. Closing the window any other way
 * leaves Result at the enum's default.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using CalneMex.Helpers;
using CalneMex.ViewModels;
using TLL;

namespace CalneMex.Views;

public partial class ActivateWindow : Window
{
    private readonly TLLInterface tlli;
    private readonly ActivateWindowViewModel model;

    public Enums.DialogResult Result { get; private set; }

    public ActivateWindow(TLLInterface tlli)
    {
        InitializeComponent();
        this.tlli = tlli;
        DataContext = model = new ActivateWindowViewModel();
        LicenseView.Content = MainViewModel.Instance.GetUserControl("BasicLicense");
        // A control has one parent: the registered view is given back for the next window.
        Closed += (_, _) => LicenseView.Content = null;
    }

    private void ActivateBtn_Click(object? sender, RoutedEventArgs e)
    {
        // An empty serial never reaches the licensing call; the message asks for one instead.
        if (string.IsNullOrEmpty(model.SerialNumber))
        {
            model.ActvationMessage = "Please enter the serial number.";
            return;
        }
        if (tlli.ActivateOnline(model.SerialNumber, out var message))
        {
            Result = Enums.DialogResult.Ok;
            Close();
        }
        else
        {
            model.ActvationMessage = message;
        }
    }

    private void CancelBtn_Click(object? sender, RoutedEventArgs e)
    {
        Result = Enums.DialogResult.Cancel;
        Close();
    }
}
