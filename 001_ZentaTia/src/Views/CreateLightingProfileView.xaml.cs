/*
 * Dialog that names and creates a lighting profile. Every text edit runs the shared profile-name
 * check and sets the view model's canCreate and Error. Create passes the name and currentProfile
 * to the lighting profile manager before closing.
 */
using System.Windows;
using System.Windows.Controls;
using ZentaTia.Utilities;
using ZentaTia.ViewModel;

namespace ZentaTia.Views
{
    /// <summary>
    /// Creates a lighting profile from the view model's currentProfile, with the name rules of
    /// the tuning profiles.
    /// </summary>
    public partial class CreateLightingProfileView : Window, IDialogWindow
    {
        public CreateLightingProfileView()
        {
            InitializeComponent();
        }

        private void OnCloseButtonClick(object sender, RoutedEventArgs e)
        {
            // Closes without setting DialogResult, so ShowDialog returns false here and after
            // Create alike.
            this.Close();
        }

        private void OnCreateButtonClick(object sender, RoutedEventArgs e)
        {
            var model = (CreateLightingProfileViewModel)DataContext;
            // The new profile is built from model.Name and the view model's currentProfile.
            GlobalManager.LightingProfileManager.CreateNewProfile(model.Name, model.currentProfile);
            this.Close();
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Uses the same validation as tuning profiles; creating is allowed only for
            // ValidName.OK, and Error shows the message for any other state.
            ProfileManager.ValidName nameState = ProfileManager.IsValidProfileName(((TextBox)sender).Text);

            ((CreateLightingProfileViewModel)DataContext).canCreate = nameState == ProfileManager.ValidName.OK;
            ((CreateLightingProfileViewModel)DataContext).Error = ProfileManager.GetProfileNameError(nameState);
        }
    }
}
