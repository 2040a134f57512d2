/*
 * Code-behind that loads this user control's XAML layout on construction.
 */
using Avalonia.Controls;

namespace CalneMex.Views
{
    public partial class EnterpriseLicenseView : UserControl
    {
        public EnterpriseLicenseView()
        {
            InitializeComponent();
        }
    }
}
