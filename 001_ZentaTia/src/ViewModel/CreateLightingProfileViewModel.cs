/*
 * Holds the state of the dialog that creates a lighting profile: the entered Name, an Error
 * message and a canCreate flag, each raising a change notification only when its value actually
 * changes. The profile passed to the constructor is kept, as given, in the public currentProfile
 * field. Nothing here checks the name or sets Error or canCreate; whoever drives the dialog must
 * assign them. canCreate starts false and Error starts empty.
 */
using ZentaTia.Models;

namespace ZentaTia.ViewModel
{
    public class CreateLightingProfileViewModel : ZentaTia.ViewModel.DialogViewModelBase<DialogResults>
    {
        private string _name = "";
        public UserLightingProfileModel currentProfile;
        
        private bool _canCreate;
        public CreateLightingProfileViewModel(string title, UserLightingProfileModel profile) : base(title)
        {
            currentProfile = profile;
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    OnPropertyChanged("Name");
                }
            }
        }

        private string _error = "";

        public string Error
        {
            get { return _error; }
            set
            {
                if (_error != value)
                {
                    _error = value;
                    OnPropertyChanged("Error");
                }
            }
        }

        public bool canCreate
        {
            get
            {
                return _canCreate;
            }
            set
            {
                if (_canCreate != value)
                {
                    _canCreate = value;
                    OnPropertyChanged("canCreate");
                }
            }
        }
    }
}
