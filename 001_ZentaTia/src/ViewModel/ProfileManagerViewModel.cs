/*
 * Drives a profile list dialog for either overclocking or lighting profiles, chosen by the
 * constructor flag. UpdateProfileList copies names from the matching manager, hiding the standard
 * overclocking profiles and finding the current profile's position. The Create, Edit and Remove
 * commands change no profile themselves: they set a dialog type and a name on the main window and
 * close the owner dialog, which SetupOwnerDialog must supply first. ClearOwnerDialog hands the
 * selected name back through the main window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Collections.ObjectModel;
using ZentaTia.Models;
using ZentaTia.Utilities;
using ZentaTia.Commands;
using ZentaTia.i18n;


namespace ZentaTia.ViewModel
{
    public class ProfileManagerViewModel : DialogViewModelBase<DialogResults>
    {
        private ObservableCollection<String> _profiles = null;
        private String _curProfile = null;
        private Window _ownerDialog = null;
        private int _profileSelect = 0;
        private bool _isOCProfile = true;
        private int _hoverIndex = -1;

        private int _maxLimit = ProfileManager.ProfileMaxCount;
        
        public ProfileManagerViewModel(string title, bool isOCProfile, string curProfile) : base(title)
        {
            _isOCProfile = isOCProfile;
            // The limit follows the profile kind, replacing the overclocking default set on the
            // field.
            _maxLimit = isOCProfile ? ProfileManager.ProfileMaxCount : LightingProfileManager.ProfileMaxCount;
            _curProfile = curProfile;
            // Runs last because it reads _isOCProfile and _curProfile.
            UpdateProfileList();
        }

        public void SetupOwnerDialog(Window ownerDialog)
        {
            _ownerDialog = ownerDialog;
        }

        public void ClearOwnerDialog()
        {
            ((MainWindow)Application.Current.MainWindow).TmpString2 = _profiles[_profileSelect];
            _ownerDialog = null; // to ensure that _ownerDialog.Close() is called only one time
        }

        private void UpdateProfileList()
        {
            String[] profileList;
            if (_isOCProfile)
            {
                profileList = (from item in ProfileManager.Current.List
                               select item.ProfileName).ToArray();
            }
            else
            {
                profileList = (from item in LightingProfileManager.Current.List
                               select item.ProfileName).ToArray();
            }

            _profiles = new ObservableCollection<string>();

            for (int i = 0; i < profileList.Length; ++i)
            {
                // standard profiles are hidden
                if (!_isOCProfile || i >= ProfileManager.StdProfileCount)
                {
                    // Only the displayed text is localized; the match against _curProfile below
                    // still uses the raw name.
                    _profiles.Add((profileList[i] == "User Mode") ? Strings.USERMODE : profileList[i]);

                    if (profileList[i] == _curProfile)
                    {
                        // With, say, 3 standard profiles, a current profile at raw index 4 is
                        // selected at position 1; if no name matches, the previous selection (0 at
                        // first) stays.
                        _profileSelect = _isOCProfile? i - ProfileManager.StdProfileCount : i; // must handle in case profiles are hidden
                    }
                }
            }

            // Profiles was replaced by a new collection, so both bindings are told to reread.
            this.OnPropertyChanged("Profiles");
            this.OnPropertyChanged("ProfileSelect");
        }

        public int ProfileSelect
        { 
            get { return _profileSelect; }
            set
            {
                if (this._profileSelect != value)
                {
                    this._profileSelect = value;
                    this.OnPropertyChanged("ProfileSelect");
                    // canRemove compares against the selection, so it is refreshed too.
                    this.OnPropertyChanged("canRemove");
                }
            }
        }

        public ObservableCollection<String> Profiles
        {
            get { return _profiles; }
            set
            {
                if (_profiles != value)
                {
                    _profiles = value;
                    OnPropertyChanged("Profiles");
                }
            }
        }

        public ICommand EditCommand => new HandleCommand(this.EditAction);
        
        public ICommand CreateCommand => new HandleCommand(this.CreateAction);

        public ICommand RemoveCommand => new HandleCommand(this.RemoveAction);

        public bool canCreate
        {
            get
            {
                if (_isOCProfile)
                {
                    // standard profiles are not counted
                    return ((ProfileManager.Current.List.Count() - ProfileManager.StdProfileCount) < ProfileManager.ProfileMaxCount);
                }
                else
                {
                    return (LightingProfileManager.Current.List.Count() < LightingProfileManager.ProfileMaxCount);
                }
            }
        }

        public int hoverIndex
        {
            get { return _hoverIndex; }
            set
            {
                if (this._hoverIndex != value)
                {
                    this._hoverIndex = value;
                    // Only canRemove depends on the hovered row, so that is the one notification
                    // raised.
                    this.OnPropertyChanged("canRemove");  
                }
            }
        }

        public bool canRemove
        {
            get
            {
                if (_isOCProfile)
                {
                    // if only 1 user profile, no remove (profile count must be > 1)
                    return (ProfileManager.Current.List.Count() - ProfileManager.StdProfileCount > 1) && (_hoverIndex != _profileSelect);
                }
                else
                {
                    return (LightingProfileManager.Current.List.Count() > 1) && (_hoverIndex != _profileSelect);
                }
            }
        }

        public int MaxLimit
        {
            get { return _maxLimit; }
        }

        public string MaxLimitWarning
        {
            get
            {
                // The localized PROF_UPTO text is formatted with MaxLimit as its first argument.
                return String.Format(ZentaTia.i18n.Strings.ResourceManager.GetString(@"PROF_UPTO",i18n.TranslationSource.Instance.CurrentCulture),MaxLimit);
            }
        }

        private void CreateAction(Object parameter)
        {
            try
            {
                // Profile -> CreateProfile, Lighting -> CreateLightingProfile
                if(_isOCProfile)
                    ((MainWindow)Application.Current.MainWindow).CurrentDialogType = CommonFunction.OnDialogType.CreateProfileDialog;
                else
                {
                    ((MainWindow)Application.Current.MainWindow).CurrentDialogType = CommonFunction.OnDialogType.CreateLightingProfileDialog;
                    ((MainWindow)Application.Current.MainWindow).TmpString = _curProfile;
                }
                _ownerDialog.Close();
                // Raised after closing so canCreate is reread once the profile count may have
                // changed.
                OnPropertyChanged("canCreate");
            }
            catch (Exception)
            {
            }
        }

        private void RemoveAction(Object parameter)
        {
            try
            {
                if (canRemove)
                {
                    ((MainWindow)Application.Current.MainWindow).CurrentDialogType = CommonFunction.OnDialogType.ConfirmRemovalDialog;
                    ((MainWindow)Application.Current.MainWindow).TmpString = (String)parameter;
                    _ownerDialog.Close();
                }
            }
            catch (Exception)
            {
            }
        }

        private void EditAction(Object parameter)
        {
            try
            {
                ((MainWindow)Application.Current.MainWindow).CurrentDialogType = CommonFunction.OnDialogType.EditProfileDialog;
                ((MainWindow)Application.Current.MainWindow).TmpString = (String)parameter;
                _ownerDialog.Close();
            }
            catch (Exception)
            {
            }
        }
    }
}
