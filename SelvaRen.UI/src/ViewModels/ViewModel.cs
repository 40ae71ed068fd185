using CommunityToolkit.Mvvm.ComponentModel;

namespace SelvaRen.UI.ViewModels
{
    /// <summary>
    /// Base of the view models: raises PropertyChanged through OnPropertyChanged.
    /// </summary>
    public abstract class ViewModel : ObservableObject
    {
    }
}
