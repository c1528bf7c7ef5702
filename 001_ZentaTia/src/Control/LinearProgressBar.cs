/*
 * Draws a horizontal progress bar built from equal segments separated by gaps, on three stacked
 * canvases: the track at the bottom, secondary progress above it and primary progress on top.
 * MeasureOverride records the available size and track height and triggers a refresh when both
 * dimensions are finite. In determinate mode RefreshDeterminateState derives the segment width,
 * then lays out track, secondary and progress segments in that order; each goes through
 * CreateSegments, which reads the shared segmentWidth and maximumWidth fields. In indeterminate
 * mode a single rectangle slides across a clipped track under a repeating storyboard. With range
 * colors set, each progress segment gets a horizontal gradient brush whose stops mark where each
 * range falls in that segment's slice of the value range, and collection and property change
 * events edit those stops in place.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Collections.Specialized;
using System.Windows.Shapes;

namespace ZentaTia.Control
{
    public class LinearProgressBar : ProgressBarBase
    {
        #region Fields
        private Canvas rootPanel, progressPanel, secondaryPanel, trackPanel;
        /// <summary>
        /// Shared layout state: segmentWidth is the width of one full segment, and maximumWidth is
        /// the width the next CreateSegments call fills, so it is set before each call.
        /// </summary>
        private double segmentWidth, maximumWidth;
        private Size availableSize;
        /// <summary>
        /// Fallback height used when the measured height is unbounded.
        /// </summary>
        private int minHeight = 6;
        private UIElementsRecycler<Shape> trackSegments, progressSegments, secondaryProgressSegments;
        private Rectangle indeterminateSegment;
        private Storyboard storyboard;
        /// <summary>
        /// Relative gradient axis from the left edge to the right edge of each segment, so range
        /// stops run horizontally.
        /// </summary>
        private Point startPoint = new Point(0, 0), endPoint = new Point(1, 0);
        /// <summary>
        /// Subtracted from the closing stop of a solid range so that stop sits just before the next
        /// range's start stop, giving a near-hard color edge.
        /// </summary>
        private double offsetGap = 0.005;
        #endregion

        #region Constructor
        /// <summary>
        /// The canvas tree and recyclers are built here, before any measure pass, so later layout
        /// and color calls find them in place.
        /// </summary>
        public LinearProgressBar()
        {
            this.DefaultStyleKey = typeof(LinearProgressBar);

            rootPanel = new Canvas();
            Content = rootPanel;
            InitializeElements();

        }
        #endregion

        #region Dependency Properties

        //IndicatorPadding DependencyProperty definition
        public static readonly DependencyProperty IndicatorPaddingProperty =
            DependencyProperty.Register("IndicatorPadding", typeof(Thickness),
                typeof(LinearProgressBar), new PropertyMetadata(new Thickness(default), OnPaddingPropertyChanged));

        //IndicatorPadding
        //It defines the values of padding to be added between the indicator elements
        public Thickness IndicatorPadding
        {
            get { return (Thickness)GetValue(IndicatorPaddingProperty); }
            set { SetValue(IndicatorPaddingProperty, value); }
        }


        //TrackHeight Dependency Property Definition
        internal static readonly DependencyProperty TrackHeightProperty =
            DependencyProperty.Register("TrackHeight", typeof(double),
                typeof(LinearProgressBar), new PropertyMetadata(5.0));

        //TrackHeight
        //It defines the track height of the linear progress bar.
        internal double TrackHeight
        {
            get { return (double)GetValue(TrackHeightProperty); }
            set { SetValue(TrackHeightProperty, value); }
        }

        #endregion

        #region Internal Method

        /// <summary>
        /// Does nothing until a determinate refresh has produced a segment width and the width is
        /// bounded. The secondary fill width is the secondary value's percentage of the full width;
        /// for width 200 and 30 percent it is 60.
        /// </summary>
        internal void SecondaryProgressChanged()
        {
            if (segmentWidth.Equals(0) || Double.IsInfinity(availableSize.Width))
                return;
            maximumWidth = PercentageToWidth(HelperClass.CalculatePercentage(SecondaryProgress, Minimum, Maximum));
            CreateSegments(CalculateSegmentCount(maximumWidth, segmentWidth + GapWidth), ref secondaryProgressSegments, SecondaryProgressColor, IndicatorPadding);
        }

        /// <summary>
        /// Order matters: maximumWidth is set to the full width so the track covers every segment,
        /// and segmentWidth must exist before the secondary and progress passes, which overwrite
        /// maximumWidth with their own widths.
        /// </summary>
        internal override void RefreshDeterminateState(bool isIndeterminate)
        {
            VisibilityChanged(isIndeterminate);
            if (storyboard != null)
                storyboard.Stop();
            maximumWidth = availableSize.Width;
            segmentWidth = CalculateSegmentWidth();
            CreateSegments(SegmentCount, ref trackSegments, TrackColor);
            SecondaryProgressChanged();
            ProgressPropertyChanged();
        }

        /// <summary>
        /// Rebuilds the sliding rectangle from the current IndeterminateIndicatorWidth and restarts
        /// the animation.
        /// </summary>
        internal override void OnIndeterminateIndicatorWidthChanged(double factor)
        {
            RefreshIndeterminateState();
        }

        /// <summary>
        /// It initializes the full element for animation playback.
        /// </summary>
        internal override void RefreshIndeterminateState()
        {
            // The segment and its TranslateTransform must exist before the animation is built,
            // since the animation targets that transform.
            CreateIndeterminateSegment();
            InitiateIndeterminateAnimation();
        }

        /// <summary>
        /// Recolors existing progress segments with the single ProgressColor without changing
        /// layout.
        /// </summary>
        internal override void ProgressVisualChanged()
        {
            if (progressSegments == null) return;
            foreach (Shape segment in progressSegments)
                segment.Fill = ProgressColor;
        }

        internal override void TrackVisualChanged()
        {
            if (trackSegments == null) return;
            foreach (Shape segment in trackSegments)
                segment.Fill = TrackColor;
        }

        /// <summary>
        /// For width 200, 4 segments and gap 4 the segment width is 47, so 60 percent gives a
        /// maximum width of 120 and ceil(120 / 51) = 3 segments, the last cut to 18.
        /// </summary>
        internal override void ProgressPropertyChanged()
        {
            if (segmentWidth.Equals(0) || Double.IsInfinity(availableSize.Width))
                return;
            maximumWidth = PercentageToWidth(HelperClass.CalculatePercentage(Progress, Minimum, Maximum));
            CreateSegments(CalculateSegmentCount(maximumWidth, segmentWidth + GapWidth), ref progressSegments, ProgressColor, IndicatorPadding, true);
        }

        /// <summary>
        /// It initializes the indeterminate segment animation
        /// </summary>
        internal override void InitiateIndeterminateAnimation()
        {
            // Stopping first means leaving indeterminate mode also halts the slide, and each
            // restart begins from scratch.
            if (storyboard != null)
                storyboard.Stop();

            if (IsIndeterminate)
            {
                if (indeterminateSegment == null || AnimationDuration.TotalMilliseconds <= 0) return;

                storyboard = new Storyboard();

                DoubleAnimation doubleAnimation = new DoubleAnimation();

                // The rectangle starts fully left of the visible area and ends with its left edge
                // at the right edge. For width 200 and an indicator width factor of 0.25 it moves
                // from -50 to 200.
                var from = -(availableSize.Width * IndeterminateIndicatorWidth);

                //Assigning animation properties
                doubleAnimation.From = from;
                doubleAnimation.To = availableSize.Width;
                if (AnimationEasing != null) doubleAnimation.EasingFunction = AnimationEasing;
                doubleAnimation.Duration = TimeSpan.FromMilliseconds(AnimationDuration.TotalMilliseconds);
                doubleAnimation.RepeatBehavior = RepeatBehavior.Forever;

                if (indeterminateSegment.RenderTransform == null) return;

                Storyboard.SetTarget(doubleAnimation, indeterminateSegment);
                // The path reaches X of the TranslateTransform that CreateIndeterminateSegment
                // assigned.
                Storyboard.SetTargetProperty(doubleAnimation, new PropertyPath("(UIElement.RenderTransform).(TranslateTransform.X)"));
                storyboard.Children.Add(doubleAnimation);

                storyboard.Begin();
            }
        }

        internal override void ApplyMultiProgressColors(RangeColorCollection rangeColors)
        {
            if (rangeColors == null) return;

            base.ApplyMultiProgressColors(rangeColors);

            // Removing before adding keeps exactly one handler, however often colors are applied.
            rangeColors.CollectionChanged -= RangeColorsCollectionChanged;
            rangeColors.CollectionChanged += RangeColorsCollectionChanged;

            // Each segment covers an equal slice of the value range; with Minimum 0, Maximum 100
            // and 4 segments the slices are 0-25, 25-50, 50-75 and 75-100.
            var eachSegWidth = (Maximum - Minimum) / SegmentCount;

            var segStart = Minimum;
            // Ranges are walked in start order, and the walk stops at the first range whose end
            // reaches the segment's end.
            var ranges = rangeColors.OrderBy(a => a.Start);
            foreach (var seg in progressSegments)
            {
                var segEnd = segStart + eachSegWidth;
                // Each segment gets a fresh brush, replacing any earlier fill and its stops.
                var gradientBrush = new LinearGradientBrush();
                gradientBrush.StartPoint = startPoint;
                gradientBrush.EndPoint = endPoint;
                foreach (RangeColor range in ranges)
                {
                    range.PropertyChanged -= RangeColorPropertyChanged;
                    range.PropertyChanged += RangeColorPropertyChanged;
                    RangeColorToGradientBrush(range, segStart, segEnd, gradientBrush);
                    if (segEnd <= range.End)
                    {
                        break;
                    }
                }
                seg.Fill = gradientBrush;
                segStart = segEnd;
            }
        }

        /// <summary>
        /// Recolors the secondary segments with SecondaryProgressColor.
        /// </summary>
        internal void OnSecondaryProgressColorChanged()
        {
            if (trackSegments == null) return;
            foreach (Shape segment in secondaryProgressSegments)
                segment.Fill = SecondaryProgressColor;
        }
        #endregion

        #region Protected Methods
        //Calculates and initializes the optimal size for the rendered the linear progress bar.
        protected override Size MeasureOverride(Size availableSize)
        {
            // An unbounded height, as in a vertical StackPanel, falls back to a height of 6.
            if (double.IsInfinity(availableSize.Height))
            {
                this.MinHeight = minHeight;
                availableSize.Height = minHeight;
            }

            this.availableSize = availableSize;
            // The track always fills the measured height.
            TrackHeight = availableSize.Height;
            base.MeasureOverride(availableSize);

            if (double.IsInfinity(availableSize.Height))
            {
                TrackHeight = MinHeight;
                this.availableSize = new Size(availableSize.Width, MinHeight);
            }

            // Layout is rebuilt only when both dimensions are finite, since segment sizes come
            // from the width.
            if (!Double.IsInfinity(availableSize.Width) && !Double.IsInfinity(availableSize.Height))
                Refresh();
            // An unbounded width, as in a horizontal StackPanel, asks for no width of its own.
            return new Size(Double.IsInfinity(availableSize.Width) ? 0 : availableSize.Width, this.availableSize.Height);
        }
        #endregion

        #region Private static Methods

        /// <summary>
        /// Padding changes the size of progress and secondary segments, so both are laid out again;
        /// the track is laid out without padding.
        /// </summary>
        private static void OnPaddingPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as LinearProgressBar;
            control.ProgressPropertyChanged();
            control.SecondaryProgressChanged();
        }

        private static GradientStop RangeColorToGradientStop(Color color, double offset)
        {
            return new GradientStop() { Color = color, Offset = offset };
        }

        /// <summary>
        /// Rounds up so a partial last segment is counted, so 120 over 51 gives 3; zero or negative
        /// results become 0.
        /// </summary>
        private static int CalculateSegmentCount(double totalWidth, double width)
        {
            int segmentCount;
            segmentCount = (int)Math.Ceiling((totalWidth) / width);
            return segmentCount > 0 ? segmentCount : 0;
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Walks segments with the same value slices as ApplyMultiProgressColors and strips this
        /// range's color from each segment the range overlaps.
        /// </summary>
        private void RemoveRangeColor(RangeColor rangeColor, double segStart, double segRange)
        {
            foreach (Shape seg in progressSegments)
            {
                var segEnd = segStart + segRange;
                // A segment matches when it overlaps the range.
                if (segStart < rangeColor.End && segEnd > rangeColor.Start)
                {
                    var gradientBrush = seg.Fill as LinearGradientBrush;
                    // A solid range added a closing stop as well as its start stop.
                    foreach (var stop in gradientBrush.GradientStops.Where(t => t.Color == rangeColor.Color).ToList())
                        gradientBrush.GradientStops.Remove(stop);
                }
                segStart = segEnd;
            }
        }

        /// <summary>
        /// Subscribes to the range and adds its stops to each segment it overlaps, using that
        /// segment's value slice.
        /// </summary>
        private void AddNewRangeColor(RangeColor rangeColor, double segStart, double segRange)
        {
            rangeColor.PropertyChanged -= RangeColorPropertyChanged;
            rangeColor.PropertyChanged += RangeColorPropertyChanged;
            foreach (Shape seg in progressSegments)
            {
                var segEnd = segStart + segRange;
                if (segStart < rangeColor.End && segEnd > rangeColor.Start)
                {
                    // A segment filled solid while no range was set gets a gradient brush again.
                    var gradientBrush = seg.Fill as LinearGradientBrush ?? new LinearGradientBrush { StartPoint = startPoint, EndPoint = endPoint };
                    seg.Fill = gradientBrush;
                    RangeColorToGradientBrush(rangeColor, segStart, segEnd, gradientBrush);
                }
                segStart = segEnd;
            }
        }

        /// <summary>
        /// Rebuilds the segment slices from Minimum and SegmentCount and updates only the stops
        /// that the changed property affects. Switching IsGradient changes how many stops a range
        /// has, so the range is removed and added again.
        /// </summary>
        private void RangeColorPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var rangeColor = sender as RangeColor;
            var eachSegWidth = (Maximum - Minimum) / SegmentCount;

            var segStart = Minimum;

            switch (e.PropertyName)
            {
                case "Color":
                    ChangeRangeColor(rangeColor, segStart, eachSegWidth);
                    break;
                case "Start":
                    ChangeRange(rangeColor, rangeColor.Start, segStart, eachSegWidth);
                    break;
                case "End":
                    ChangeRange(rangeColor, rangeColor.End, segStart, eachSegWidth);
                    break;
                case "IsGradient":
                    RemoveRangeColor(rangeColor, segStart, eachSegWidth);
                    AddNewRangeColor(rangeColor, segStart, eachSegWidth);
                    break;
            }
        }

        /// <summary>
        /// Stops are found by color and re-added at offsets computed from the range's current Start
        /// and End.
        /// </summary>
        private void ChangeRange(RangeColor rangeColor, double rangeOffset, double segStart, double segRange)
        {
            foreach (Shape seg in progressSegments)
            {
                var segEnd = segStart + segRange;
                if (segStart < rangeColor.End && segEnd > rangeColor.Start)
                {
                    var gradientBrush = seg.Fill as LinearGradientBrush;

                    // Only this range's own stops move: they are replaced by stops at its new
                    // boundaries, given as fractions of this segment's span.
                    foreach (var stop in gradientBrush.GradientStops.Where(t => t.Color == rangeColor.Color).ToList())
                        gradientBrush.GradientStops.Remove(stop);
                    RangeColorToGradientBrush(rangeColor, segStart, segEnd, gradientBrush);
                }
                segStart = segEnd;
            }
        }

        /// <summary>
        /// Keeps stop positions and changes only the color of this range's stops.
        /// </summary>
        private void ChangeRangeColor(RangeColor rangeColor, double segStart, double segRange)
        {
            foreach (Shape seg in progressSegments)
            {
                var segEnd = segStart + segRange;
                if (segStart < rangeColor.End && segEnd > rangeColor.Start)
                {
                    var gradientBrush = seg.Fill as LinearGradientBrush;
                    // This range's stops are the ones at its boundaries, as RangeColorToGradientBrush
                    // placed them.
                    var start = HelperClass.CalculatePercentage(Math.Max(segStart, rangeColor.Start), segStart, segEnd) / 100;
                    var end = HelperClass.CalculatePercentage(Math.Min(segEnd, rangeColor.End), segStart, segEnd) / 100 - offsetGap;
                    foreach (GradientStop stop in gradientBrush.GradientStops.Where(t => t.Offset == start || !rangeColor.IsGradient && t.Offset == end).ToList())
                    {
                        stop.Color = rangeColor.Color;
                    }
                }
                segStart = segEnd;
            }
        }

        /// <summary>
        /// Turns one range into stops inside one segment, with offsets as fractions of the
        /// segment's value span. For segment 25-50 and a solid range 30-60, the start stop sits at
        /// (30 - 25) / 25 = 0.2 and the closing stop at 1.0 - 0.005 = 0.995. A gradient range adds
        /// only its start stop, so its color blends toward the next stop.
        /// </summary>
        private void RangeColorToGradientBrush(RangeColor rangeColor, double segStart, double segEnd, LinearGradientBrush gradientBrush)
        {
            var start = Math.Max(segStart, rangeColor.Start);
            var gradientStop = RangeColorToGradientStop(rangeColor.Color, HelperClass.CalculatePercentage(start, segStart, segEnd) / 100);
            gradientBrush.GradientStops.Add(gradientStop);
            if (rangeColor.IsGradient)
                return;
            var end = Math.Min(segEnd, rangeColor.End);
            var gradientStop2 = RangeColorToGradientStop(rangeColor.Color, HelperClass.CalculatePercentage(end, segStart, segEnd) / 100 - offsetGap);
            gradientBrush.GradientStops.Add(gradientStop2);
        }

        /// <summary>
        /// Adding the canvases in this order, with z-indexes 0, 1 and 2, puts progress over
        /// secondary over track; each recycler is bound to its own canvas.
        /// </summary>
        private void InitializeElements()
        {
            trackPanel = new Canvas();
            progressPanel = new Canvas();
            secondaryPanel = new Canvas();
            rootPanel.Children.Add(trackPanel);
            rootPanel.Children.Add(secondaryPanel);
            rootPanel.Children.Add(progressPanel);
            Panel.SetZIndex(trackPanel, 0);
            Panel.SetZIndex(secondaryPanel, 1);
            Panel.SetZIndex(progressPanel, 2);
            progressSegments = new UIElementsRecycler<Shape>(progressPanel);
            secondaryProgressSegments = new UIElementsRecycler<Shape>(secondaryPanel);
            trackSegments = new UIElementsRecycler<Shape>(trackPanel);
        }

        private double CalculateSegmentWidth()
        {
            // Removes the gaps between segments first, then splits the rest evenly; width 200 with
            // 4 segments and gap 4 gives (200 - 12) / 4 = 47. Gaps wider than the control give 0.
            var width = ExcludeGapWidth(availableSize.Width) / SegmentCount;
            return width >= 0 ? width : 0;
        }
        /// <summary>
        /// Creates the indeterminate segment and its track
        /// </summary>
        private void CreateIndeterminateSegment()
        {
            if (availableSize.IsEmpty)
                return;
            VisibilityChanged(true);
            // One rectangle in each recycler: the progress one slides, and the track one spans the
            // full width beneath it.
            progressSegments.GenerateElementsOfType(1, typeof(Rectangle));
            trackSegments.GenerateElementsOfType(1, typeof(Rectangle));
            indeterminateSegment = progressPanel.Children[0] as Rectangle;
            var trackSeg = trackPanel.Children[0] as Rectangle;
            // Clipping both canvases to the control's bounds hides the sliding rectangle while it
            // lies outside them.
            progressPanel.Clip = new RectangleGeometry() { Rect = new Rect(0, 0, availableSize.Width, availableSize.Height) };
            trackPanel.Clip = new RectangleGeometry() { Rect = new Rect(0, 0, availableSize.Width, availableSize.Height) };
            // A fresh TranslateTransform gives the animation a transform to target.
            indeterminateSegment.RenderTransform = new TranslateTransform();
            indeterminateSegment.Fill = ProgressColor;
            trackSeg.Fill = TrackColor;
            PositionUIElement(trackSeg, availableSize.Width);
            PositionUIElement(indeterminateSegment, availableSize.Width * IndeterminateIndicatorWidth);
        }

        private void PositionUIElement(Rectangle element, double width)
        {
            // Clears the clip and corner radii that segmented layout may have left on the reused
            // rectangle.
            element.ClearValue(Canvas.ClipProperty);
            element.ClearValue(Rectangle.RadiusXProperty);
            element.ClearValue(Rectangle.RadiusYProperty);
            element.Height = TrackHeight;
            element.Width = width;
            // Centers the rectangle vertically in the available height.
            var top = (availableSize.Height / 2) - (TrackHeight / 2);
            Canvas.SetLeft(element, 0);
            Canvas.SetTop(element, top);
        }

        private void VisibilityChanged(bool isIndeterminate)
        {
            if (isIndeterminate)
                secondaryPanel.Visibility = Visibility.Collapsed;
            else
                secondaryPanel.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Lays out segments left to right until maximumWidth is covered, each placed segmentWidth
        /// plus GapWidth after the previous one; the last is cut to the remaining width. Padding
        /// shrinks each segment inside its slot: left plus right come off the width (floored at 0)
        /// and top plus bottom off the height, while the left padding shifts the segment right.
        /// </summary>
        private void CreateSegments(int segCount, ref UIElementsRecycler<Shape> segments, Brush fillColor, Thickness padding = default(Thickness), bool isProgress = false)
        {
            segments.GenerateElementsOfType(segCount, typeof(Rectangle));
            var spacing = padding.Left + padding.Right;
            var topSpacing = padding.Top + padding.Bottom;
            double totalWidth = 0;
            var top = (availableSize.Height / 2) - (TrackHeight / 2) + padding.Top;
            var segIndex = 0;
            while (totalWidth < maximumWidth)
            {
                var width = Math.Min(segmentWidth, maximumWidth - ((GapWidth * segIndex) + (segmentWidth * segIndex)));
                var segment = segments.GeneratedElements[segIndex] as Rectangle;
                segment.ClearValue(Canvas.ClipProperty);
                var height = TrackHeight - topSpacing;
                segment.Height = height >= 0 ? height : 0;
                var width_ = width > spacing ? width - spacing : 0;
                segment.Width = width_;
                // A full-width segment sets the track canvas clip to the full control width and
                // track height, replacing the clip left by indeterminate mode.
                if (width_ == segmentWidth)
                {
                    trackPanel.Clip = new
                        RectangleGeometry() { Rect = new Rect(0, 0, availableSize.Width, TrackHeight) };
                }
                // For progress segments with range colors, ApplyMultiProgressColors repaints all
                // progress segments with gradient brushes instead of the single fill.
                if (RangeColors?.Count > 0 && isProgress)
                {
                    ApplyMultiProgressColors(RangeColors);
                }
                else
                {
                    segment.Fill = fillColor;
                }
                segment.RadiusX = IndicatorCornerRadius;
                segment.RadiusY = IndicatorCornerRadius;
                Canvas.SetTop(segment, top);
                Canvas.SetLeft(segment, totalWidth + padding.Left);
                totalWidth += segmentWidth + GapWidth;
                segIndex++;
            }
        }
        /// <summary>
        /// Add, Remove and Replace handle the first item of the change; Reset empties every
        /// segment's gradient stops, and Move changes nothing.
        /// </summary>
        private void RangeColorsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var eachSegWidth = (Maximum - Minimum) / SegmentCount;
            var segStart = Minimum;
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    AddNewRangeColor(e.NewItems[0] as RangeColor, segStart, eachSegWidth);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    RemoveRangeColor(e.OldItems[0] as RangeColor, segStart, eachSegWidth);
                    break;
                case NotifyCollectionChangedAction.Replace:
                    RemoveRangeColor(e.OldItems[0] as RangeColor, segStart, eachSegWidth);
                    AddNewRangeColor(e.NewItems[0] as RangeColor, segStart, eachSegWidth);
                    break;
                case NotifyCollectionChangedAction.Reset:
                    foreach (Shape seg in progressSegments)
                    {
                        var gradientBrush = seg.Fill as LinearGradientBrush;
                        gradientBrush.GradientStops.Clear();
                    }
                    break;
            }
        }

        private double ExcludeGapWidth(double totalWidth)
        {
            // Four segments have three gaps, so the total loses GapWidth * (SegmentCount - 1).
            return totalWidth - (GapWidth * (SegmentCount - 1));
        }

        private double PercentageToWidth(double percentage)
        {
            // A 0 percent share gives width 0; otherwise 45 percent of 200 gives 90.
            return percentage.Equals(0) ? 0 : ((availableSize.Width / 100) * percentage);
        }
        #endregion
    }
}
