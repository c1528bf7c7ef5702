/*
 * Holds the slider bar's progress, editing flag, step and range. Each setter calls
 * OnPropertyChanged from ViewModelBase only when the new value differs from the stored one. The
 * starting step of 10, maximum of 100 and minimum of 0 stay in place until the owning control
 * forwards its own values. The setters do not compare the minimum with the maximum.
 */
using ZentaTia.ViewModel;

namespace ZentaTia.Control
{
    public class LinearSliderBarViewModel : ViewModelBase
    {
        private double _ProgressValue;
        public double ProgressValue
        {
            get { return _ProgressValue; }
            set
            {
                // NaN never equals itself, so assigning NaN notifies every time; repeating any
                // other value notifies nothing.
                if (_ProgressValue != value)
                {
                    _ProgressValue = value;
                    OnPropertyChanged("ProgressValue");
                }
            }
        }
        private bool _ProgressIsEditing;
        public bool ProgressIsEditing
        {
            get { return _ProgressIsEditing; }
            set
            {
                if (_ProgressIsEditing != value)
                {
                    _ProgressIsEditing = value;
                    OnPropertyChanged("ProgressIsEditing");
                }
            }
        }

        /// <summary>
        /// Starting step, kept until the control's IncreaseValue changes from its own default of 0.
        /// </summary>
        private double _increaseValue = 10;

        public double IncreaseValue
        {
            get { return _increaseValue; }
            set
            {
                if (_increaseValue != value)
                {
                    _increaseValue = value;
                    OnPropertyChanged("IncreaseValue");
                }
            }
        }

        private double _maximumValue = 100;

        public double MaximumValue
        {
            get { return _maximumValue; }
            set
            {
                if (_maximumValue != value)
                {
                    _maximumValue = value;
                    OnPropertyChanged("MaximumValue");
                }
            }
        }
        private double _minimumValue = 0;

        public double MinimumValue
        {
            get { return _minimumValue; }
            set
            {
                if (_minimumValue != value)
                {
                    _minimumValue = value;
                    OnPropertyChanged("MinimumValue");
                }
            }
        }
    }
}
