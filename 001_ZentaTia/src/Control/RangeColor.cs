using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Media;
using System.Windows.Shapes;
using ZentaTia.ViewModel;

namespace ZentaTia.Control
{
    /// <summary>
    /// A colour for the part of a progress bar's value range from Start to End; a gradient range
    /// blends into the next range's colour.
    /// </summary>
    public class RangeColor : ViewModelBase
    {
        private double _start;
        private double _end;
        private Color _color;
        private bool _isGradient;

        public double Start
        {
            get { return _start; }
            set { _start = value; OnPropertyChanged("Start"); }
        }

        public double End
        {
            get { return _end; }
            set { _end = value; OnPropertyChanged("End"); }
        }

        public Color Color
        {
            get { return _color; }
            set { _color = value; OnPropertyChanged("Color"); }
        }

        public bool IsGradient
        {
            get { return _isGradient; }
            set { _isGradient = value; OnPropertyChanged("IsGradient"); }
        }
    }

    public class RangeColorCollection : ObservableCollection<RangeColor>
    {
    }

    /// <summary>
    /// One of the circular bar's equal segments: its angle span, its share of the value range,
    /// half the gap to its neighbours, and one path per range colour that falls in it (the path's
    /// Tag holds the RangeColor).
    /// </summary>
    public class ProgressSegment
    {
        public double StartAngle { get; set; }
        public double EndAngle { get; set; }
        public double RangeStart { get; set; }
        public double RangeEnd { get; set; }
        public double ValidatedGapWidth { get; set; }
        public List<Path> SegmentPaths { get; } = new List<Path>();
    }
}
