using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ZentaTia.Models;
using ZentaTia.Utilities;
using ZentaTia.ViewModel;

namespace ZentaTia
{
    /// <summary>
    /// The tabs and the card choice. Choosing a card selects it in the settings, both profile
    /// managers and the pages.
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// The follow-up dialog a profile manager dialog asked for, and the profile names it passes
        /// on: TmpString the profile acted on, TmpString2 the profile to select afterwards.
        /// </summary>
        public CommonFunction.OnDialogType CurrentDialogType { get; set; }
        public string TmpString { get; set; }
        public string TmpString2 { get; set; }

        public MainWindow()
        {
            InitializeComponent();

            var names = DisplayCardModel.DisplayCards.Select(card => card.Description).ToList();
            AppSettingsViewModel.Instance.DisplayCards.Clear();
            AppSettingsViewModel.Instance.DisplayCards.AddRange(names);
            DisplayCardComboBox.ItemsSource = names;
            int index = AppConfigModel.GlobalSettings.DisplayCardIndex;
            DisplayCardComboBox.SelectedIndex = (index >= 0 && index < names.Count) ? index : (names.Count > 0 ? 0 : -1);
        }

        /// <summary>
        /// Covers the window with the modal mask while a dialog is open.
        /// </summary>
        public void showMask(bool show)
        {
            Mask.IsOpen = show;
        }

        private void OnDisplayCardChanged(object sender, SelectionChangedEventArgs e)
        {
            if (DisplayCardComboBox.SelectedIndex < 0)
            {
                return;
            }
            string name = (string)DisplayCardComboBox.SelectedItem;
            AppConfigModel.GlobalSettings.DisplayCardIndex = DisplayCardComboBox.SelectedIndex;
            AppSettingsViewModel.Instance.CurrentDisplayCard = name;
            GlobalManager.ProfileManager.SelectVGACard(name);
            GlobalManager.LightingProfileManager.SelectVGACard(name);
            HomePage.SelectedDisplayCard(name);
            LightingPage.SelectVGACard(name);
            MonitoringPage.SelectedDisplayCard(name);
            AppSettingsViewModel.Instance.LoadCurVGAInfo();
        }
    }
}
