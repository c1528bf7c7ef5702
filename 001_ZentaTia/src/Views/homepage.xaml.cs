/*
 * Runs the home page's profile selection. A converter binds radio buttons to a string value, and
 * the page keeps a combo box of custom profiles in step with the profile manager's list. Combo
 * item 0 starts profile creation; item k (k ≥ 1) stands for PROFILENAMES[StdProfileCount + k - 1],
 * so names before StdProfileCount are never listed. Choosing an entry sets the shared view model's
 * CURRENTPROFILEID, after asking whether to drop unsaved custom edits. Create, rename and delete
 * dialogs run over a mask on the main window, whose CurrentDialogType, TmpString and TmpString2
 * carry requests and profile names between the profile manager dialog and this page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using ZentaTia.Service;
using ZentaTia.ViewModel;
using ZentaTia.Utilities;
using Microsoft.Extensions.DependencyInjection;
using ZentaTia.Models;

using Logger = Serilog.Log;
using ZentaTia.i18n;
using System.Windows.Data;
using System.ComponentModel;

namespace ZentaTia.Views
{
    public class ProfileOptionConverter : IValueConverter
    {
        /// <summary>
        /// Returns true when the bound value's text equals the converter parameter, else false; a
        /// null value gives UnsetValue so the binding falls back to its default.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return DependencyProperty.UnsetValue;
            }

            return value.ToString() == parameter.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only a true (checked) state writes the parameter text back; false gives UnsetValue,
            // so unchecking an option leaves the source value unchanged.
            if (value is bool && (bool)value == true)
            {
                return parameter.ToString();
            }
            return DependencyProperty.UnsetValue;
        }
    }

    /// <summary>
    /// Interaction logic for HomePage.xaml
    /// </summary>
    public partial class HomePage : UserControl
    {
        /// <summary>
        /// Combo index restored when a selection is refused or creation adds nothing; updated at
        /// the end of OnCustUserChanged.
        /// </summary>
        private int prevProfileIndex = 0;
        /// <summary>
        /// Set by SelectedDisplayCard before it changes the combo selection, so OnCustUserChanged
        /// neither prompts nor changes CURRENTPROFILEID for that change; cleared by the next
        /// OnCustUserChanged.
        /// </summary>
        private bool skipProfileSelect = false;
        private HomeViewModel model = HomeViewModel.Instance;
        /// <summary>
        /// Services are created on demand; OpenProfileManager sets them back to null after each
        /// dialog, while OnCustUserChanged and OnCustUserClick keep _createProfile for reuse.
        /// </summary>
        private DialogService _createProfile = null;
        private DialogService _profileManager = null;
        private DialogService _editProfile = null;
        private DialogService _confirmRemoval = null;

        /// <summary>
        /// Set up the page's data context and register events.
        /// </summary>
        public HomePage()
        {
            InitializeComponent();

            // Every binding on the page goes to the single HomeViewModel instance held in model.
            this.DataContext = model;

            // GPU readings from the service go straight to the view model, and language changes go
            // to LangChanged so the translated User Mode entry can be swapped.
            ServiceProvider.Host.Services.GetRequiredService<SystemUsageService>().GPUInformationHandler += model.GPUInfoListener;
            TranslationSource.Instance.PropertyChanged += LangChanged;
        }

        private void OnGotFocusHandler(object sender, RoutedEventArgs e)
        {
        }

        private void OnLostFocusHandler(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Full profile name list as last read from ProfileManager.Current.List, standard profiles
        /// first; null until SelectedDisplayCard or a dialog handler loads it.
        /// </summary>
        public string[] PROFILENAMES { get; private set; }

        /// <summary>
        /// 控制模式選項被點擊時改變顯示模式的處理程序
        /// </summary>
        /// <param name="sender">發送事件的物件</param>
        /// <param name="e">與事件相關的資料</param>
        private void OnProfileOption_Click(object sender, RoutedEventArgs e)
        {
            RadioButton rb = sender as RadioButton;
            if (rb != null && rb.Name == "btnCustom")
            {
                // Turns the combo index into a custom-profile offset; the range check rejects item
                // 0 (the create entry, giving -1) and no selection (giving -2).
                int selIndex = CustUserComboBox.SelectedIndex - 1;
                if (selIndex >= 0 && selIndex < PROFILENAMES.Length - ProfileManager.StdProfileCount)
                {
                    model.CURRENTPROFILEID = PROFILENAMES[selIndex + ProfileManager.StdProfileCount];
                }
            }
        }

        /// <summary>
        /// 自訂模式選項被點擊時開啟管理程式的處理程序
        /// </summary>
        /// <param name="sender">發送事件的物件</param>
        /// <param name="e">與事件相關的資料</param>
        public void OnOpenManager(object sender, RoutedEventArgs e)
        {
            // Same index mapping as OnProfileOption_Click; the manager opens on the selected
            // custom profile's name.
            int selIndex = CustUserComboBox.SelectedIndex - 1;
            if (selIndex >= 0 && selIndex < PROFILENAMES.Length - ProfileManager.StdProfileCount)
            {
                OpenProfileManager(PROFILENAMES[selIndex + ProfileManager.StdProfileCount]);
            }
        }


        /// <summary>
        /// Shows the profile manager over the mask, then reads main.CurrentDialogType to see which
        /// follow-up it asked for: create, rename TmpString or remove TmpString. Before each
        /// follow-up the type is set to ProfileManagerDialog; if it is still that afterwards, the
        /// type is reset and the manager reopens recursively on TmpString2, and this call returns
        /// at once. Only a call that ends without reopening runs the tail that hides the mask and
        /// rebuilds the combo, so the mask stays up across the whole chain.
        /// </summary>
        private void OpenProfileManager(string curProfile)
        {
            if (_profileManager == null)
            {
                _profileManager = new DialogService(typeof(ProfileManagerView));
            }

            MainWindow main = (MainWindow)Application.Current.MainWindow;

            main.showMask(true);

            _profileManager.OpenDialog<DialogResults>(new ProfileManagerViewModel("Profile Manager", true, curProfile), Application.Current.MainWindow);

            _profileManager = null;

            if (main.CurrentDialogType == CommonFunction.OnDialogType.CreateProfileDialog)       /* Create Profile */
            {
                main.CurrentDialogType = CommonFunction.OnDialogType.ProfileManagerDialog;

                if (_createProfile == null)
                {
                    _createProfile = new DialogService(typeof(CreateProfileView));
                }

                _createProfile.OpenDialog<DialogResults>(new CreateProfileViewModel("Create New Profile"), Application.Current.MainWindow);
                _createProfile = null;

                if (main.CurrentDialogType == CommonFunction.OnDialogType.ProfileManagerDialog)
                {
                    main.CurrentDialogType = CommonFunction.OnDialogType.None;

                    OpenProfileManager(main.TmpString2);
                    return;
                }
            }
            else if (main.CurrentDialogType == CommonFunction.OnDialogType.EditProfileDialog)     /* Edit Profile Name */
            {
                main.CurrentDialogType = CommonFunction.OnDialogType.ProfileManagerDialog;

                if (_editProfile == null)
                {
                    _editProfile = new DialogService(typeof(EditNameView));
                }
                EditNameViewModel dlgModel = new EditNameViewModel();
                dlgModel.Name = main.TmpString;
                // A null result means the rename was cancelled and the name stays as it is.
                EditNameModel editResult = _editProfile.OpenDialog<EditNameModel>(dlgModel, Application.Current.MainWindow);
                if (editResult != null)
                {
                    ProfileManager.UpdateProfileName(main.TmpString, editResult.Name);
                    // If the renamed profile is the one to reselect, TmpString2 follows the new
                    // name so the reopened manager and the final combo selection still find it.
                    if (main.TmpString == main.TmpString2) { main.TmpString2 = editResult.Name; }
                }
                main.TmpString = null;

                if (main.CurrentDialogType == CommonFunction.OnDialogType.ProfileManagerDialog)
                {
                    main.CurrentDialogType = CommonFunction.OnDialogType.None;

                    OpenProfileManager(main.TmpString2);
                    return;
                }
            }
            else if (main.CurrentDialogType == CommonFunction.OnDialogType.ConfirmRemovalDialog)    /* Confirm Remove Profile */
            {
                main.CurrentDialogType = CommonFunction.OnDialogType.ProfileManagerDialog;

                if (_confirmRemoval == null)
                {
                    _confirmRemoval = new DialogService(typeof(ConfirmRemovalView));
                }

                var confirmResult = _confirmRemoval.OpenDialog<DialogResults>(new ConfirmRemovalViewModel("Confirm Remove Profile", main.TmpString), Application.Current.MainWindow);
                // The profile is deleted only on an explicit Yes; any other result keeps it.
                if (confirmResult == DialogResults.Yes)
                {
                    ProfileManager.DeleteProfile(main.TmpString);
                }
                main.TmpString = null;

                if (main.CurrentDialogType == CommonFunction.OnDialogType.ProfileManagerDialog)
                {
                    main.CurrentDialogType = CommonFunction.OnDialogType.None;

                    OpenProfileManager(main.TmpString2);
                    return;
                }
            }

            // Reached only when no follow-up reopened the manager, so the shared request state is
            // cleared and the mask lifted here.
            main.CurrentDialogType = CommonFunction.OnDialogType.None;
            main.TmpString = null;

            main.showMask(false);

            var profileNames = ProfileManager.Current.List.Select(item => item.ProfileName).ToArray();
            // The != compares array references, and ToArray returns a new array, so this branch
            // runs on every pass and the combo is rebuilt from the current list.
            if (profileNames != PROFILENAMES)
            {
                PROFILENAMES = profileNames;

                ListCustomProfiles();

                for (int i = ProfileManager.StdProfileCount; i < profileNames.Length; i++)
                {
                    // Combo entries show User Mode translated, so the stored name is translated
                    // the same way before comparing with TmpString2. Example: StdProfileCount 2
                    // and a match at i = 3 give combo index 3 - 2 + 1 = 2.
                    string displayName = profileNames[i] == "User Mode" ? Strings.USERMODE : profileNames[i];
                    if (displayName == main.TmpString2)
                    {
                        CustUserComboBox.SelectedIndex = i - ProfileManager.StdProfileCount + 1;
                    }
                }

                // If nothing ends up selected after the rebuild, such as when TmpString2 names no
                // listed profile, the first custom profile (index 1) is chosen.
                if (CustUserComboBox.SelectedIndex == -1)
                {
                    CustUserComboBox.SelectedIndex = 1;
                }
            }
            model.canCreate = true;
        }

        public void OnCustUserPreviewMouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            // The preview event reads the selection before the click changes it, so pressing the
            // combo re-applies the profile already shown.
            int selIndex = cb.SelectedIndex - 1;
            if (selIndex >= 0 && selIndex < PROFILENAMES.Length - ProfileManager.StdProfileCount)
            {
                model.CURRENTPROFILEID = PROFILENAMES[selIndex + ProfileManager.StdProfileCount];
            }
        }
        /// <summary>
        /// 自訂模式被選取時開啟描述檔管理程式的處理程序
        /// </summary>
        /// <param name="sender">發送事件的物件</param>
        /// <param name="e">與事件相關的資料</param>
        public void OnCustUserChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged bubbles, so events from any other ComboBox inside the page are
            // ignored.
            if (CustUserComboBox != sender as ComboBox)
            {
                return;
            }

            Logger.Logger.Debug("OnCustUserChanged: {0}", (sender as ComboBox).SelectedIndex);

            if ((sender as ComboBox).SelectedIndex == 0)  // Create New user profile
            {
                // Items.Count includes the create entry, so creation is refused once the listed
                // custom profiles reach ProfileMaxCount, and the selection snaps back.
                if (CustUserComboBox.Items.Count > ProfileManager.ProfileMaxCount)
                {
                    CustUserComboBox.SelectedIndex = prevProfileIndex;
                    return;
                }

                if (!ShowConfirmLeaveMessageDialog())
                {
                    CustUserComboBox.SelectedIndex = prevProfileIndex;
                    return;
                }

                if (_createProfile == null)
                {
                    _createProfile = new DialogService(typeof(CreateProfileView));
                }

                MainWindow main = (MainWindow)Application.Current.MainWindow;
                main.showMask(true);
                _createProfile.OpenDialog<DialogResults>(new CreateProfileViewModel("Create New Profile"), Application.Current.MainWindow);
                main.showMask(false);

                var profileNames = ProfileManager.Current.List.Select(item => item.ProfileName).ToArray();
                // A longer list means a profile was added, and it is last, so its combo index is
                // Length - StdProfileCount. Example: 6 names with StdProfileCount 2 give index 4,
                // which maps to PROFILENAMES[2 + 4 - 1] = PROFILENAMES[5].
                if (profileNames.Length > PROFILENAMES.Length)   // New Profile Created.
                {
                    PROFILENAMES = profileNames;

                    ListCustomProfiles();

                    CustUserComboBox.SelectedIndex = profileNames.Length - ProfileManager.StdProfileCount;
                }
                else
                {
                    CustUserComboBox.SelectedIndex = prevProfileIndex;
                }
            }
            else if (PROFILENAMES != null && !skipProfileSelect)
            {
                int selIndex = (sender as ComboBox).SelectedIndex - 1;
                if (selIndex >= 0 && selIndex < PROFILENAMES.Length - ProfileManager.StdProfileCount)
                {
                    // Reselecting the same index does not ask; moving to another profile while
                    // custom edits are unsaved asks first, and a refusal restores
                    // prevProfileIndex.
                    if (CustUserComboBox.SelectedIndex != prevProfileIndex && !ShowConfirmLeaveMessageDialog())
                    {
                        skipProfileSelect = false;
                        CustUserComboBox.SelectedIndex = prevProfileIndex;
                        return;
                    }

                    model.CURRENTPROFILEID = PROFILENAMES[selIndex + ProfileManager.StdProfileCount];
                }
            }

            // Runs on every path that does not return early, so the next event compares against
            // the selection just accepted.
            skipProfileSelect = false;
            prevProfileIndex = CustUserComboBox.SelectedIndex;
        }

        /// <summary>
        /// Keeps item 0, the create entry, and relists each name from StdProfileCount on. The
        /// stored User Mode name is shown translated, and LangChanged replaces that text when the
        /// language changes.
        /// </summary>
        private void ListCustomProfiles()
        {
            while (CustUserComboBox.Items.Count > 1)   // 刪除自訂模式之前所有自訂的描述檔名稱
            {
                CustUserComboBox.Items.RemoveAt(1);
            }

            // 列出自訂模式所有自訂的描述檔名稱
            for (int i = ProfileManager.StdProfileCount; i < PROFILENAMES.Length; i++)
            {
                if (PROFILENAMES[i] == "User Mode")
                {
                    CustUserComboBox.Items.Add(Strings.USERMODE);
                }
                else
                {
                    CustUserComboBox.Items.Add(PROFILENAMES[i]);
                }
            }
        }

        /// <summary>
        /// Tab Page is Active Event
        /// </summary>
        public void SelectedDisplayCard(string VGAName)
        {
            Logger.Logger.Information("SelectedDisplayCard: {0}", VGAName);

            // Load VGA Default Frequency setting and 76℃ Speed mapping
            model?.LoadDisplayCardParameters(VGAName);

            // Reloads the names and rebuilds the combo for the chosen card, then selects the entry
            // for the current profile; skipProfileSelect stops that selection change from
            // prompting or changing the profile.
            if (ProfileManager.Current != null)
            {
                PROFILENAMES = ProfileManager.Current.List.Select(item => item.ProfileName).ToArray();
                ListCustomProfiles();

                skipProfileSelect = true;

                // For a custom profile the matching combo index is i - StdProfileCount + 1. If no
                // name matches, the selection is left as is and skipProfileSelect stays set until
                // the next OnCustUserChanged. Any other mode shows the first custom profile (index
                // 1).
                if (model.CURRENTPROFILE.PFMode == ProfileMode.CustomUser)
                {
                    for (int i = ProfileManager.StdProfileCount; i < PROFILENAMES.Length; i++)
                    {
                        if (model.CURRENTPROFILEID == PROFILENAMES[i])
                        {
                            CustUserComboBox.SelectedIndex = i - ProfileManager.StdProfileCount + 1;
                            return;
                        }
                    }
                }
                else
                {
                    CustUserComboBox.SelectedIndex = 1;
                }
            }
        }

        private void OnApplyProfile(object sender, RoutedEventArgs e)
        {
            // Saves the pending custom edits through the view model; nothing happens if model is
            // null.
            model?.SaveCustomProfile(null);
        }


        private void OnCustomProfileSaveCancel(object sender, RoutedEventArgs e)
        {
            // Discards pending edits by having the view model reload the current profile.
            model?.ResetToCurrentProfile();
        }


        private void OnCustUserClick(object sender, RoutedEventArgs e)
        {
            // Marking the event handled stops it from reaching handlers further up; the rest
            // follows the same create flow as item 0 in OnCustUserChanged.
            e.Handled = true;

            if (CustUserComboBox.Items.Count > ProfileManager.ProfileMaxCount)
            {
                CustUserComboBox.SelectedIndex = prevProfileIndex;
                return;
            }

            if (!ShowConfirmLeaveMessageDialog())
            {
                CustUserComboBox.SelectedIndex = prevProfileIndex;
                return;
            }

            if (_createProfile == null)
            {
                _createProfile = new DialogService(typeof(CreateProfileView));
            }

            MainWindow main = (MainWindow)Application.Current.MainWindow;
            main.showMask(true);
            _createProfile.OpenDialog<DialogResults>(new CreateProfileViewModel("Create New Profile"), Application.Current.MainWindow);
            main.showMask(false);

            var profileNames = ProfileManager.Current.List.Select(item => item.ProfileName).ToArray();
            if (profileNames.Length > PROFILENAMES.Length)   // New Profile Created.
            {
                PROFILENAMES = profileNames;

                ListCustomProfiles();

                CustUserComboBox.SelectedIndex = profileNames.Length - ProfileManager.StdProfileCount;
            }
            else
            {
                CustUserComboBox.SelectedIndex = prevProfileIndex;
            }
        }

        /// <summary>
        /// Returns true, letting the user leave, without asking when the profile is not custom or
        /// has no unsaved edits (DirtyFlag false). Otherwise a confirmation built on the
        /// ConfirmRemovalView window with a ConfirmLeaveViewModel is shown over the mask, and only
        /// a Cancel result returns false.
        /// </summary>
        private bool ShowConfirmLeaveMessageDialog()
        {
            if (model.IsCustomProfile == false)
            {
                return true;
            }

            if (model.DirtyFlag == false)
            {
                return true;
            }

            (Application.Current.MainWindow as MainWindow).showMask(true);
            DialogService service = new DialogService(typeof(ConfirmRemovalView));
            DialogResults result = service.OpenDialog<DialogResults>(new ConfirmLeaveViewModel(Strings.DLG_CONFIRMATION), Application.Current.MainWindow);
            (Application.Current.MainWindow as MainWindow).showMask(false);

            if (result == DialogResults.Cancel)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Mouse-button overload of the option handler. For any option other than btnCustom it asks
        /// before dropping unsaved custom edits, and on refusal marks the event handled so the
        /// radio button stays unchecked.
        /// </summary>
        private void OnProfileOption_Click(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            RadioButton rbtn = sender as RadioButton;
            if (rbtn != null && rbtn.Name != "btnCustom")
            {
                if (!ShowConfirmLeaveMessageDialog())
                {
                    // Stops the press here, so the radio is not checked and the profile stays.
                    e.Handled = true;
                    return;
                }
            }
            // For the custom option the profile chosen in the combo becomes current; any other
            // option is checked here directly.
            if (rbtn != null && rbtn.Name == "btnCustom")
            {
                int selIndex = CustUserComboBox.SelectedIndex - 1;
                if (selIndex >= 0 && selIndex < PROFILENAMES.Length - ProfileManager.StdProfileCount)
                {
                    model.CURRENTPROFILEID = PROFILENAMES[selIndex + ProfileManager.StdProfileCount];
                    return;
                }
            }
            else if (rbtn != null)
            {
                rbtn.IsChecked = true;
            }
        }

        /// <summary>
        /// Only the User Mode entry is translated, so on a language change its combo item is
        /// replaced with the text for the new culture. The loop walks the view model's
        /// PROFILENAMES, mapping as elsewhere: StdProfileCount 2 with User Mode at i = 2 gives item
        /// 1. The selection is restored afterwards because replacing the selected item can clear
        /// it.
        /// </summary>
        private void LangChanged(Object sender, PropertyChangedEventArgs e)
        {
            if (PROFILENAMES != null)
            {
                int curIndex = CustUserComboBox.SelectedIndex;

                for (int i = 0; i < model.PROFILENAMES.Length; i++)
                {
                    if (model.PROFILENAMES[i] == "User Mode")
                    {
                        CustUserComboBox.Items[i - ProfileManager.StdProfileCount + 1] = Strings.ResourceManager.GetString("USERMODE", TranslationSource.Instance.CurrentCulture);
                        CustUserComboBox.SelectedIndex = curIndex;
                    }
                }
            }
        }
    }
}
