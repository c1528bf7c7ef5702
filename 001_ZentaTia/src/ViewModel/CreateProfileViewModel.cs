/*
 * Backs the dialog that creates a profile. On construction it reads every profile name from
 * ProfileManager.Current.List and builds two lists in the same order: ProfileNameItem pairs of
 * stored name and display text, and a plain string list of the display texts. The four built-in
 * names are replaced by localized strings for display, and any other name is shown as stored.
 * Name, Error, ProfileSelect and canCreate raise change notifications only when their values
 * change.
 */
using ZentaTia.Models;
using ZentaTia.Utilities;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ZentaTia.ViewModel
{
    /// <summary>
    /// Pairs the name as stored in the profile list (CoreName) with the text shown to the user; for
    /// user-created profiles the two are equal.
    /// </summary>
    public class ProfileNameItem
    {
        public string CoreName { get; set; }
        public string DisplayName { get; set; }
    }

    public class CreateProfileViewModel : ZentaTia.ViewModel.DialogViewModelBase<DialogResults>
    {
        private string _name = "";
        private ObservableCollection<string> _profileList;
        /// <summary>
        /// A public field, not a property; entry i here matches entry i of ocProfileList, so an
        /// index chosen in that list maps back to its CoreName through this one.
        /// </summary>
        public ObservableCollection<ProfileNameItem> _profileListDisplay;
        private int _profileSelect;

        private bool _canCreate;
        public CreateProfileViewModel(string title) : base(title)
        {
            string[] profileNames = ProfileManager.Current.List.Select(item => item.ProfileName).ToArray();
            _profileListDisplay = new ObservableCollection<ProfileNameItem>();
            _profileList = new ObservableCollection<string>();
            foreach (var item in profileNames )
            {
                var displayItem = item;

                // Only exact, case-sensitive matches are translated: "Turbo" shows as
                // Strings.TURBO, while "turbo" is shown unchanged.
                if( displayItem == "Silent" )
                    displayItem = i18n.Strings.SILENT;
                else if( displayItem == "Turbo" )
                    displayItem = i18n.Strings.TURBO;
                else if( displayItem == "Default" )
                    displayItem = i18n.Strings.DEFAULT;
                else if( displayItem == "User Mode" )
                    displayItem = i18n.Strings.USERMODE;


                _profileListDisplay.Add(new ProfileNameItem() { DisplayName = displayItem, CoreName = item } );
            }

            // Filled from the display list after it is complete, so the string list keeps the same
            // order and length.
            foreach( var item in _profileListDisplay )
            {
                _profileList.Add(  item.DisplayName );
            }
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

        /// <summary>
        /// The setter swaps in a new collection without raising a change notification.
        /// </summary>
        public ObservableCollection<string> ocProfileList
        {
            get
            {
                return _profileList;
            }
            set
            {
                _profileList = value;
            }
        }

        /// <summary>
        /// Starts at 0; nothing here checks it against the length of the list.
        /// </summary>
        public int ProfileSelect
        {
            get
            {
                return _profileSelect;
            }
            set
            {
                if (_profileSelect != value)
                {
                    _profileSelect = value;
                    OnPropertyChanged("ProfileSelect");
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
                if( _canCreate != value )
                {
                    _canCreate = value;
                    OnPropertyChanged( "canCreate" );
                }
            }
        }
    }
}
