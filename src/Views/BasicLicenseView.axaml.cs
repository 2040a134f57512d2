/*
 * Code-behind for a user control that only loads its XAML layout.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using CalneMex.ViewModels;


namespace CalneMex.Views
{
    public partial class BasicLicenseView : UserControl
    {
        public BasicLicenseView()
        {
            InitializeComponent();
        }
    }
}
