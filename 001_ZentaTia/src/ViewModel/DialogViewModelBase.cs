/*
 * Base for dialog view models that carry a title and a typed result. CloseDialogWithResult stores
 * the result first, then sets the dialog's DialogResult to true; a null dialog only gets the
 * result stored.
 */
using ZentaTia.Views;

namespace ZentaTia.ViewModel
{
    public abstract class DialogViewModelBase<T> : ViewModelBase
    {
        public string Title { get; set; }
        public T DialogResult { get; set; }

        public DialogViewModelBase() : this(string.Empty)
        {
        }

        public DialogViewModelBase(string title)
        {
            this.Title = title;
        }

        public void CloseDialogWithResult(IDialogWindow dialog, T result)
        {
            this.DialogResult = result;

            if (dialog != null)
                dialog.DialogResult = true;
        }
    }
}
