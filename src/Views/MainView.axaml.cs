using Avalonia.Controls;
using Avalonia.Interactivity;
using Aspose.Email;
using Avalonia.Platform.Storage;
using Avalonia.Input.Platform;
using CalneMex.ViewModels;
using CalneMex.Views.UserControls;
using Avalonia.Threading;

namespace CalneMex.Views;

public partial class MainView : UserControl
{
    public MainView()
    {
        InitializeComponent();
        // Registers views under string keys; lookups must use these exact names. Each MainView
        // construction registers fresh instances on the shared view model.
        MainViewModel.Instance.RegisterUserControl("HowToActivate", new HowToActivateView());
        MainViewModel.Instance.RegisterUserControl("BasicLicense", new BasicLicenseView());
        MainViewModel.Instance.RegisterUserControl("EnterpriseLicense", new EnterpriseLicenseView());
    }
}
