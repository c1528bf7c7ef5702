/*
 * Shows a colour picker over a ColorPickerDialogViewModel: on load it gives the picker the view
 * model's current colour, and each colour the command receives replaces the view model's
 * COLORBRUSH.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using ZentaTia.Commands;
using ZentaTia.ViewModel;

namespace ZentaTia.Views
{
    /// <summary>
    /// Shows the colour picker for a ColorPickerDialogViewModel and leaves each colour picked in
    /// its COLORBRUSH.
    /// </summary>
    public partial class ColorPickerDialogView : Window, IDialogWindow
    {
        public ColorPickerDialogView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each read builds a new command; its parameter must be a boxed Color, which becomes a
        /// fresh SolidColorBrush.
        /// </summary>
        public ICommand ColorCommand => new HandleCommand(color => ((ColorPickerDialogViewModel)DataContext).COLORBRUSH = new SolidColorBrush((Color)color));

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // DataContext must already be a ColorPickerDialogViewModel with a non-null COLORBRUSH
            // when the window loads.
            Picker.JustSyncColor(((ColorPickerDialogViewModel)DataContext).COLORBRUSH.Color);
        }

        private void OnCloseButtonClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
