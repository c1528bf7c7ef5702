/*
 * Code-behind for the rename dialog. It centres itself over the main window once at construction
 * and, on every text change, validates the typed name so the view model's canSave flag and error
 * message follow it.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using ZentaTia.Utilities;
using ZentaTia.ViewModel;

namespace ZentaTia.Views
{
    /// <summary>
    /// Interaction logic for EditNameView.xaml
    /// </summary>
    public partial class EditNameView : Window, IDialogWindow
    {
        public EditNameView()
        {
            InitializeComponent();

            // Center window (once)
            this.Top = System.Windows.Application.Current.MainWindow.Top + System.Windows.Application.Current.MainWindow.Height/2 - this.Height/2;
            // Uses the main window's bounds at construction only; the dialog does not follow later
            // moves.
            this.Left = System.Windows.Application.Current.MainWindow.Left + System.Windows.Application.Current.MainWindow.Width/2 - this.Width/2;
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

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // canSave is true only for the OK state; any other state keeps saving disabled and
            // shows the matching text from GetProfileNameError.
            ProfileManager.ValidName nameState = ProfileManager.IsValidProfileName(((TextBox)sender).Text);

            (DataContext as EditNameViewModel).canSave = nameState == ProfileManager.ValidName.OK;
            (DataContext as EditNameViewModel).Error = ProfileManager.GetProfileNameError(nameState);
        }

        ~EditNameView()
        {
            Console.WriteLine("EditNameView Destructor was called");
        }
    }
}
