/*
 * View model for a color picker dialog that holds one SolidColorBrush; the title goes to
 * DialogViewModelBase, and COLORBRUSH raises a notification only when it is given a different
 * value.
 */
using ZentaTia.Models;
using System.Windows.Media;

namespace ZentaTia.ViewModel
{
    public class ColorPickerDialogViewModel : ZentaTia.ViewModel.DialogViewModelBase<DialogResults>
    {

        private SolidColorBrush _colorbrush;
        public ColorPickerDialogViewModel(string title) : base(title)
        {

        }
        public SolidColorBrush COLORBRUSH
        {
            get
            {
                return _colorbrush;
            }
            set
            {
                if( _colorbrush != value )
                {
                    _colorbrush = value;
                    OnPropertyChanged( "COLORBRUSH" );
                }
            }
        }
    }

}
