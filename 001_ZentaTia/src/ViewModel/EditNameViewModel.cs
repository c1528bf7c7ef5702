/*
 * Backs a dialog that edits a name tied to a Guid. Name, Error and canSave are bindable
 * properties. The save command copies Name and Id into a new EditNameModel and passes it to
 * CloseDialogWithResult, together with the window that arrives as the command parameter.
 */
using ZentaTia.Commands;
using ZentaTia.Models;
using ZentaTia.Views;
using System.Windows.Input;

namespace ZentaTia.ViewModel
{
    public class EditNameViewModel : DialogViewModelBase<EditNameModel>
    {
        private System.Guid _id;

        private string _name = "";
        public string Name
        {
            get => _name;
            set
            {
                if (_name != value)
                {
                    _name = value;
                }
                // Raises a change notification on every assignment, even when the value is
                // unchanged, unlike Error and canSave.
                OnPropertyChanged("Name");
            }
        }
        private string _error = "";
        public string Error
        {
            get => _error;
            set
            {
                if (_error != value)
                {
                    _error = value;
                    OnPropertyChanged("Error");
                }
            }
        }

        public System.Guid Id { get => _id; set => _id = value; }

        private bool _canSave;

        /// <summary>
        /// Save 
        /// </summary>
        public ICommand SaveCommand
        {
            get
            {
                // Each read of the property builds a new HandleCommand around SaveAction.
                return new HandleCommand(SaveAction);
            }
        }
        /// <summary>
        /// Save 
        /// </summary>
        private void SaveAction(object parameter)
        {
            EditNameModel model = new EditNameModel();
            model.Name = Name;
            model.Id = Id;
            // The parameter is cast with as, so a parameter that is not an IDialogWindow arrives
            // here as null.
            CloseDialogWithResult(parameter as IDialogWindow, model);
        }

        public bool canSave
        {
            get
            {
                return _canSave;
            }
            set
            {
                if (_canSave != value)
                {
                    _canSave = value;
                    OnPropertyChanged("canSave");
                }
            }
        }
    }
}
