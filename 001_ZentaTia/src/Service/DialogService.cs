/*
 * Opens dialogs in windows of the type given at construction: each call creates a new instance by
 * reflection, binds it to the view model, sets the owner, hides it from the taskbar, calls
 * ShowDialog and returns the model's DialogResult.
 */
using ZentaTia.Models;
using ZentaTia.ViewModel;
using ZentaTia.Views;
using System;
using System.Runtime.CompilerServices;
using System.Timers;
using System.Windows;

namespace ZentaTia.Service
{
    public class DialogService: IDialogService

    {
        private Type _window;

        public DialogService(Type window)
        {
            _window = window;
        }
       
        public T OpenDialog<T>(DialogViewModelBase<T> viewModel, Window parent = null)
        {

            IDialogWindow window = (IDialogWindow)Activator.CreateInstance(_window);

            window.DataContext = viewModel ?? throw new ArgumentNullException(nameof(viewModel));

            (window as Window).Owner = parent;
            (window as Window).ShowInTaskbar = false;

            window.ShowDialog();

            return viewModel.DialogResult;
        }
    }
}
