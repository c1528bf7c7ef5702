/*
 * Opens a dialog for a view model and returns its typed result.
 */
using System.Windows;
using ZentaTia.ViewModel;

namespace ZentaTia.Service
{
    public interface IDialogService
    {
        T OpenDialog<T>(DialogViewModelBase<T> viewModel, Window parent = null);
    }
}
