/*
 * Code-behind whose constructor only loads this control's XAML layout.
 */
using Avalonia.Controls;

namespace CalneMex.Views
{
    public partial class HowToActivateView : UserControl
    {
        public HowToActivateView()
        {
            InitializeComponent();
        }
    }
}
