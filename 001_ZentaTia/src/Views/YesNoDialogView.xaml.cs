/*
 * Code-behind of a yes/no dialog window that centres itself over the application's main window,
 * using the size InitializeComponent sets; the WindowClose handler closes it.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZentaTia.Views
{
	/// <summary>
	/// Interaction logic for YesNoDialogView.xaml
	/// </summary>
	public partial class YesNoDialogView : Window, IDialogWindow
	{
        public YesNoDialogView()
        {
            this.InitializeComponent();
            this.Top = Application.Current.MainWindow.Top + Application.Current.MainWindow.Height / 2 - (this.Height / 2);
            this.Left = Application.Current.MainWindow.Left + Application.Current.MainWindow.Width / 2 - (this.Width / 2);

        }
        public void WindowClose(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
