using System.Windows.Controls;

namespace ZentaTia.Views
{
    /// <summary>
    /// The application settings and the chosen card's hardware details, on AppSettingsViewModel.
    /// </summary>
    public partial class AppSettingsPage : UserControl
    {
        public AppSettingsPage()
        {
            InitializeComponent();
        }
    }
}
