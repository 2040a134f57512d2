/*
 * Empty common base that gives view models ObservableObject's property-change notification.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CalneMex.Helpers;
using CalneMex.Views;

namespace CalneMex.ViewModels;

public class ViewModelBase : ObservableObject
{
}
