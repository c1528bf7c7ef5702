/*
 * Code-behind of a warning dialog window: closing clears its DataContext, the close button closes
 * it, and a hyperlink's navigation request hands the link's URI to Process.Start.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Diagnostics;

namespace ZentaTia.Views
{
	/// <summary>
	/// Interaction logic for WarnWindow.xaml
	/// </summary>
	public partial class WarnWindow : Window, IDialogWindow
	{
        public WarnWindow()
        {
            this.InitializeComponent();
        }
        
        void WindowLoaded(object sender, RoutedEventArgs e)
        {
            
        }

        void DialogWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            this.DataContext = null;
        }

        private void OnCloseButtonClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            Process.Start(e.Uri.ToString());
        }

	}
}
