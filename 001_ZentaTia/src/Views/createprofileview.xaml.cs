/*
 * Code-behind for a dialog that makes a new profile from an existing one. It centres over the main
 * window once, checks the typed name on each keystroke to drive the view model's canCreate flag
 * and error text, and on Create finds the chosen source profile and hands it to the profile
 * manager.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using ZentaTia.Utilities;
using ZentaTia.ViewModel;

namespace ZentaTia.Views
{
    /// <summary>
    /// Interaction logic for CreateProfileView.xaml
    /// </summary>
    public partial class CreateProfileView : Window, IDialogWindow
    {
        public CreateProfileView()
        {
            InitializeComponent();

            // Center window (once)
            this.Top = System.Windows.Application.Current.MainWindow.Top + System.Windows.Application.Current.MainWindow.Height/2 - this.Height/2;
            this.Left = System.Windows.Application.Current.MainWindow.Left + System.Windows.Application.Current.MainWindow.Width/2 - this.Width/2;


            Console.WriteLine(this.DataContext as string);
        }

        /// <summary>
        /// Custom window titlebar close button event.
        /// </summary>
        /// <param name="sender">Object that sends this</param>
        /// <param name="e">RoutedEventArgs</param>
        private void OnCloseButtonClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void OnCreateButtonClick(object sender, RoutedEventArgs e)
        {
            // ProfileSelect indexes the view model's display list; that entry's CoreName is
            // matched against ProfileName below, and First throws if no profile matches.
            string profile = (DataContext as CreateProfileViewModel)._profileListDisplay[(DataContext as CreateProfileViewModel).ProfileSelect].CoreName;
            var profileFrom = ProfileManager.Current.List.Where(item => item.ProfileName == profile);
            GlobalManager.ProfileManager.CreateNewProfile((DataContext as CreateProfileViewModel).Name, profileFrom.First());

            this.Close();
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Runs on every text change, so canCreate and the error message always reflect the
            // current name.
            ProfileManager.ValidName nameState = ProfileManager.IsValidProfileName(((TextBox)sender).Text);

            (DataContext as CreateProfileViewModel).canCreate = nameState == ProfileManager.ValidName.OK;
            (DataContext as CreateProfileViewModel).Error = ProfileManager.GetProfileNameError(nameState);
        }

        ~CreateProfileView()
        {
            Console.WriteLine("CreateProfile Window destroy");
        }
    }
}
