/*
 * Code-behind for the profile manager window. It centres itself over the application's main
 * window. Once loaded, it binds to a ProfileManagerViewModel, creating a default one if none was
 * assigned, and passes itself to that model through SetupOwnerDialog. On closing it calls
 * ClearOwnerDialog and drops both the model reference and the DataContext.
 */
using ZentaTia.Service;
using ZentaTia.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ZentaTia.Views
{
	/// <summary>
	/// Interaction logic for ProfileManagerView.xaml
	/// </summary>
	public partial class ProfileManagerView : Window, IDialogWindow
	{
        DialogService _editName;
        ProfileManagerViewModel model;
        public ProfileManagerView()
        {

            this.InitializeComponent();
            // Centring uses the size set by InitializeComponent: a main window at Top 100 with
            // Height 600 and a dialog Height of 300 gives Top = 100 + 300 - 150 = 250.
            // Application.Current.MainWindow must already exist.
            this.Top = Application.Current.MainWindow.Top + Application.Current.MainWindow.Height / 2 - (this.Height / 2);
            this.Left = Application.Current.MainWindow.Left + Application.Current.MainWindow.Width / 2 - (this.Width / 2);

        }

        /// <summary>
        /// model is only set in WindowLoaded, so this handler expects the window to have loaded
        /// before it closes.
        /// </summary>
        void DialogWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            model.ClearOwnerDialog();
            model = null;
            this.DataContext = null;
        }
        void WindowLoaded(object sender, RoutedEventArgs e)
        {
            if (this.DataContext == null)
                this.DataContext = new ProfileManagerViewModel("Profile Manager", true, null);

            model = (ProfileManagerViewModel)this.DataContext;
            model.SetupOwnerDialog(this);
        }

        private void OnCloseButtonClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Hit-tests at the mouse position and walks up the visual tree to the enclosing
        /// ListBoxItem, then reports the index of its data item; if the pointer is over no item,
        /// hoverIndex is left as it was.
        /// </summary>
        private void ListBox_MouseMove(object sender, MouseEventArgs e)
        {
            ListBox listBox = (ListBox)sender;
            var item = System.Windows.Media.VisualTreeHelper.HitTest(listBox, System.Windows.Input.Mouse.GetPosition(listBox)).VisualHit;
            while (item != null && !(item is ListBoxItem))
                item = System.Windows.Media.VisualTreeHelper.GetParent(item);

            if (item != null)
                model.hoverIndex = listBox.Items.IndexOf(((ListBoxItem)item).DataContext);
        }

        /// <summary>
        /// The finalizer only writes a console message when the window object is collected.
        /// </summary>
        ~ProfileManagerView()
        {
            System.Console.WriteLine("ProfileManagerView Destructor was called");
        }
	}
}
