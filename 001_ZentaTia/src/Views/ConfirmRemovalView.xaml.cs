using System.Windows;
using ZentaTia.Models;
using ZentaTia.ViewModel;

namespace ZentaTia.Views
{
    /// <summary>
    /// Asks to confirm a removal (ConfirmRemovalViewModel) or leaving unsaved edits
    /// (ConfirmLeaveViewModel); confirming answers Yes and cancelling Cancel.
    /// </summary>
    public partial class ConfirmRemovalView : Window, IDialogWindow
    {
        public ConfirmRemovalView()
        {
            InitializeComponent();
        }

        private void OnConfirmClick(object sender, RoutedEventArgs e)
        {
            ((DialogViewModelBase<DialogResults>)DataContext).CloseDialogWithResult(this, DialogResults.Yes);
        }

        private void OnCancelClick(object sender, RoutedEventArgs e)
        {
            ((DialogViewModelBase<DialogResults>)DataContext).CloseDialogWithResult(this, DialogResults.Cancel);
        }
    }
}
