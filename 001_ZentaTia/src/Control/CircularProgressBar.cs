/*
 * Draws a ring-shaped progress control by building WPF Path geometries in code. It stacks a
 * background border, a track ring, a secondary arc, a primary arc, a spinning indeterminate arc, a
 * small triangular thumb and a centred text block in one Grid, which is set as the control's
 * Content. Base-class hooks and the dependency-property callbacks here pass values to AddVisual,
 * AddRangePath, AddIndeterminateVisual and AddIndicatorVisual, which turn percentages into angles
 * and angles into points on the ring. These builders read the pixel radii and centre cached by
 * CalculateRadiusAndCenter, which works from the size stored by MeasureOverride, so the refresh
 * paths recompute that cache before drawing. When RangeColors is set, the single primary arc is
 * hidden and replaced by per-segment Paths built in ApplyMultiProgressColors and drawn by
 * UpdateRangeColors.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using Brushes = System.Windows.Media.Brushes;
using Color = System.Windows.Media.Color;
using ContentPresenter = System.Windows.Controls.ContentPresenter;
using FontFamily = System.Windows.Media.FontFamily;
using Matrix = System.Windows.Media.Matrix;
using Point = System.Windows.Point;
using RotateTransform = System.Windows.Media.RotateTransform;
using Size = System.Windows.Size;
using System;
using System.Linq;

namespace ZentaTia.Control
{
    /// <summary>
    /// Represents a circular progress Control.
    /// </summary>
    public class CircularProgressBar : ProgressBarBase
    {
        #region Fields

        /// <summary>
        /// Root of the visual tree built in InitializeElements. Range-colour Paths are added to and
        /// removed from its children while the control runs, so the child list is not fixed after
        /// construction.
        /// </summary>
        private Grid rootGrid;
        private TextBlock progressBarText;
        /// <summary>
        /// Last size given to MeasureOverride, with an infinite height replaced by MinHeight.
        /// GetRadius and the centre computation read it. It is an empty Size until the first
        /// measure, so every radius is zero before then.
        /// </summary>
        private Size availableSize;
        private Path track;
        private Path thumb;
        private Path indeterminateProgressPath;
        private Path progressPath;
        private Path secondaryProgressPath;
        /// <summary>
        /// One entry per SegmentCount slice when RangeColors is used; each entry holds a Path for
        /// every range colour found to overlap that slice.
        /// </summary>
        private ObservableCollection<ProgressSegment> progressSegments;
        /// <summary>
        /// These four hold pixel radii, not the 0..1 factors of the matching dependency properties;
        /// CalculateRadiusAndCenter multiplies each factor by half the smaller available dimension.
        /// </summary>
        private double trackInnerCoefficient;
        private double trackOuterCoefficient;
        private double indicatorInnerCoefficient;
        private double indicatorOuterCoefficient;
        private Canvas contentPanel;
        /// <summary>
        /// Indeterminate animation. It is stopped on a determinate refresh and replaced each time
        /// InitiateIndeterminateAnimation builds a new one.
        /// </summary>
        private Storyboard storyboard;
        /// <summary>
        /// Centre used by every geometry builder and for placing the text; only
        /// CalculateRadiusAndCenter sets it.
        /// </summary>
        private Point actualCenter;
        private Border border;
        /// <summary>
        /// True once AddIndeterminateVisual has given the indeterminate path a RotateTransform.
        /// AddVisual sets it back to false. InitiateIndeterminateAnimation starts nothing while it
        /// is false, because its rotate animation targets that transform.
        /// </summary>
        private bool isTransformAdded;

        #endregion

        #region DependencyProperties

        /// <summary>
        /// The DependencyProperty for <see cref="TrackOuterRadius"/> property.
        /// </summary>
        public static readonly DependencyProperty TrackOuterRadiusProperty =
            DependencyProperty.Register("TrackOuterRadius", typeof(double), typeof(CircularProgressBar), new PropertyMetadata(0.75, OnTrackCoefficientChanged));

        /// <summary>
        /// The DependencyProperty for <see cref="TrackInnerRadius"/> property.
        /// </summary>
        public static readonly DependencyProperty TrackInnerRadiusProperty =
            DependencyProperty.Register("TrackInnerRadius", typeof(double), typeof(CircularProgressBar), new PropertyMetadata(0.7, OnTrackCoefficientChanged));

        /// <summary>
        /// The DependencyProperty for <see cref="IndicatorOuterRadius"/> property.
        /// </summary>
        public static readonly DependencyProperty IndicatorOuterRadiusProperty =
            DependencyProperty.Register("IndicatorOuterRadius", typeof(double), typeof(CircularProgressBar), new PropertyMetadata(0.75, OnIndicatorCoefficientChanged));

        /// <summary>
        /// The DependencyProperty for <see cref="IndicatorInnerRadius"/> property.
        /// </summary>
        public static readonly DependencyProperty IndicatorInnerRadiusProperty =
            DependencyProperty.Register("IndicatorInnerRadius", typeof(double), typeof(CircularProgressBar), new PropertyMetadata(0.7, OnIndicatorCoefficientChanged));

        /// <summary>
        /// The DependencyProperty for <see cref="EndAngle"/> property.
        /// </summary>
        public static readonly DependencyProperty EndAngleProperty =
            DependencyProperty.Register("EndAngle", typeof(double), typeof(CircularProgressBar), new PropertyMetadata(630d, OnCircularProgressValueChanged));

        /// <summary>
        /// The DependencyProperty for <see cref="StartAngle"/> property.
        /// </summary>
        public static readonly DependencyProperty StartAngleProperty =
            DependencyProperty.Register("StartAngle", typeof(double), typeof(CircularProgressBar), new PropertyMetadata(270d, OnCircularProgressValueChanged));

        /// <summary>
        /// The DependencyProperty for <see cref="ShowProgressValue"/> property.
        /// </summary>
        public static readonly DependencyProperty ShowProgressValueProperty =
            DependencyProperty.Register("ShowProgressValue", typeof(bool), typeof(CircularProgressBar), new PropertyMetadata(true, OnShowProgressValueChanged));

        /// <summary>
        /// The DependencyProperty for <see cref="ProgressContent"/> property.
        /// </summary>
        public static readonly DependencyProperty ProgressContentProperty =
            DependencyProperty.Register("ProgressContent", typeof(object), typeof(CircularProgressBar), new PropertyMetadata(null, OnProgressBarContentChanged));

        /// <summary>
        /// The DependencyProperty for <see cref="IsShowThumb"/> property.
        /// </summary>
        public static readonly DependencyProperty IsShowThumbProperty =
            DependencyProperty.Register("IsShowThumb", typeof(bool), typeof(CircularProgressBar), new PropertyMetadata(true, OnIsShowThumbChanged));

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="CircularProgressBar" /> class.
        /// </summary>
        public CircularProgressBar()
        {
            // The style key is this type, so the default style is looked up for it.
            // InitializeElements then builds every Path, so those fields are non-null from
            // construction on.
            DefaultStyleKey = typeof(CircularProgressBar);
            InitializeElements();
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets a value indicating whether to show the thumb. This is a dependency property.
        /// </summary>
        public bool IsShowThumb
        {
            // Changing it only swaps the thumb's fill in OnIsShowThumbChanged; the thumb Path
            // stays in the tree either way.
            get { return (bool)GetValue(IsShowThumbProperty); }
            set { SetValue(IsShowThumbProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show the percentage in the indicator content. This is a dependency property.
        /// </summary>
        public bool ShowProgressValue
        {
            // Has no effect while ProgressContent is non-null, because UpdateProgressContent shows
            // that content instead. It also has no effect while the control is indeterminate.
            get { return (bool)GetValue(ShowProgressValueProperty); }
            set { SetValue(ShowProgressValueProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating the outer radius of the track. This is a dependency property.
        /// </summary>
        public double TrackOuterRadius
        {
            // A factor of half the smaller available dimension, not pixels: the default 0.75 in a
            // 200 by 200 area gives an outer radius of 75.
            get { return (double)GetValue(TrackOuterRadiusProperty); }
            set { SetValue(TrackOuterRadiusProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating the inner radius of the track. This is a dependency property.
        /// </summary>
        public double TrackInnerRadius
        {
            // Same scale as TrackOuterRadius. The ring's thickness is the difference between the
            // two factors times half the smaller dimension.
            get { return (double)GetValue(TrackInnerRadiusProperty); }
            set { SetValue(TrackInnerRadiusProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating the outer radius of the indicator. This is a dependency property.
        /// </summary>
        public double IndicatorOuterRadius
        {
            // Scaled like the track factors. Range-colour slices use the pixel radius derived from
            // it as well.
            get { return (double)GetValue(IndicatorOuterRadiusProperty); }
            set { SetValue(IndicatorOuterRadiusProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating the inner radius of the indicator. This is a dependency property.
        /// </summary>
        public double IndicatorInnerRadius
        {
            get { return (double)GetValue(IndicatorInnerRadiusProperty); }
            set { SetValue(IndicatorInnerRadiusProperty, value); }
        }

        /// <summary>
        /// Gets or sets the end angle value of the progress. This is a dependency property.
        /// </summary>
        public double EndAngle
        {
            // Degrees, measured as in GetPoint from the positive X axis and turning clockwise on
            // screen. The defaults 270 and 630 give a full 360 degree sweep that starts at the
            // top. An EndAngle below StartAngle draws the sweep the other way.
            get { return (double)GetValue(EndAngleProperty); }
            set { SetValue(EndAngleProperty, value); }
        }

        /// <summary>
        /// Gets or sets the start angle value of the progress. This is a dependency property.
        /// </summary>
        public double StartAngle
        {
            // Shared by the track, the primary and secondary arcs and the range slices. The thumb
            // and the indeterminate arc do not use it.
            get { return (double)GetValue(StartAngleProperty); }
            set { SetValue(StartAngleProperty, value); }
        }

        /// <summary>
        /// Gets or sets the content to be placed in the center of the track. This is a dependency property.
        /// </summary>
        public object ProgressContent
        {
            // Shown through ToString in the centre TextBlock, not as a visual element of its own.
            get { return GetValue(ProgressContentProperty); }
            set { SetValue(ProgressContentProperty, value); }
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Refreshes the progress and it's elements in the determinate state.
        /// </summary>
        /// <param name="isIndeterminate">Specifies whether is it indeterminate state or not.</param>
        internal override void RefreshDeterminateState(bool isIndeterminate)
        {
            // Only one of the indeterminate arc and the determinate arcs is visible at a time.
            indeterminateProgressPath.Visibility = Visibility.Hidden;
            progressPath.Visibility = Visibility.Visible;
            secondaryProgressPath.Visibility = Visibility.Visible;
            // Radii and centre are recomputed first because every builder called below reads them.
            CalculateRadiusAndCenter();
            // The indeterminate path is already hidden, so stopping the animation only ends the
            // work it would still be doing.
            if (storyboard != null)
                storyboard.Stop();          

            // The track is always a full sweep: with isTrack true, AddVisual replaces the value
            // with 100 and skips the percentage conversion.
            AddVisual(track, 100, StartAngle, EndAngle, trackOuterCoefficient, trackInnerCoefficient, true);
            // With no range colours a single primary arc is drawn. Otherwise that arc is hidden
            // and per-segment Paths take its place.
            if (RangeColors == null || RangeColors.Count == 0)
            {             
                AddVisual(progressPath, Progress, StartAngle, EndAngle, indicatorOuterCoefficient, indicatorInnerCoefficient);
            }
            else
            {      
                progressPath.Visibility=Visibility.Hidden;
                // The segment list is rebuilt from RangeColors on every determinate refresh, not
                // only when the colours change.
                ApplyMultiProgressColors(RangeColors);
            }

            // AddVisual converts the secondary progress value to a percentage of Minimum..Maximum.
            AddVisual(secondaryProgressPath, SecondaryProgress, StartAngle, EndAngle, indicatorOuterCoefficient, indicatorInnerCoefficient);
            // The thumb's position comes from the Thumb value, not from Progress.
            AddIndicatorVisual(thumb, indicatorOuterCoefficient, indicatorInnerCoefficient, Thumb);
            // The text is placed last, so it uses the centre just computed.
            UpdateProgressContent();
        }

        /// <summary>
        /// Refreshes the progress and it's elements in the indeterminate state.
        /// </summary>
        internal override void RefreshIndeterminateState()
        {
            // The determinate arcs are hidden and the range-colour Paths leave the grid, so only
            // the track and the spinning arc remain.
            progressPath.Visibility = Visibility.Hidden;
            secondaryProgressPath.Visibility = Visibility.Hidden;
            ClearVisual();
            indeterminateProgressPath.Visibility = Visibility.Visible;
            // In indeterminate mode the ring is centred in the available size, without the
            // angle-based centre used in determinate mode.
            CalculateRadiusAndCenter();
            // A factor of 1 draws the track as a full ring of two ellipses. With isProgress false
            // the track gets no rotate transform.
            AddIndeterminateVisual(track, 1, trackOuterCoefficient, trackInnerCoefficient, false);
            // With isProgress true the spinning arc receives the RotateTransform that
            // InitiateIndeterminateAnimation needs before it starts anything.
            AddIndeterminateVisual(indeterminateProgressPath, IndeterminateIndicatorWidth, indicatorOuterCoefficient, indicatorInnerCoefficient, true);
            InitiateIndeterminateAnimation();
            UpdateProgressContent();
        }

        /// <summary>
        /// Changes the secondary progress indicator position based on the new value.
        /// </summary>
        internal void SecondaryProgressChanged()
        {
            // Returns while the stored width is infinite, since the centre derived from it would
            // be infinite too.
            if (double.IsInfinity(availableSize.Width) || secondaryProgressPath == null)
                return;

            AddVisual(secondaryProgressPath, SecondaryProgress, StartAngle, EndAngle, indicatorOuterCoefficient, indicatorInnerCoefficient);
        }

        /// <summary>
        /// Changes the color of the secondary progress indicator based on the new value and sets it's position. 
        /// </summary>
        internal void OnSecondaryProgressColorChanged()
        {
            if (double.IsInfinity(availableSize.Width) || secondaryProgressPath == null)
                return;
            var endValue = SecondaryProgress;
            // The fill is set before the geometry is rebuilt; both use the current
            // SecondaryProgress.
            secondaryProgressPath.Fill = SecondaryProgressColor;
            AddVisual(secondaryProgressPath, endValue, StartAngle, EndAngle, indicatorOuterCoefficient, indicatorInnerCoefficient);
        }

        /// <summary>
        /// Sets the gradient color for the progress indicator.
        /// </summary>
        internal override void SetGradientProgress()
        {
            // Two fixed colours, each over the range 90..270, form one linear gradient. Its
            // direction value is (270 + 90) / 200 + 0.25 = 2.05.
            var brush = GetGradientColor(new RangeColor { Start = 90, End = 270, Color = Color.FromRgb(0, 180, 255), IsGradient = true }, new RangeColor { Start = 90, End = 270, Color = Color.FromRgb(30, 255, 150), IsGradient = true }, 0.25);
            // The determinate and indeterminate paths share this one brush instance.
            progressPath.Fill = brush;
            indeterminateProgressPath.Fill = brush;
        }

        /// <summary>
        /// Changes the color of the indicator based on the new value.
        /// </summary>
        internal override void ProgressVisualChanged()
        {
            // Returns while the paths have not been created yet.
            if (track == null)
                return;
            progressPath.Fill = ProgressColor;
            indeterminateProgressPath.Fill = ProgressColor;
        }

        /// <summary>
        /// Changes the color of the track based on the new value.
        /// </summary>
        internal override void TrackVisualChanged()
        {
            if (track == null)
                return;

            track.Fill = TrackColor;
        }

        /// <summary>
        /// Changes the position of the indicator based on the new value.
        /// </summary>
        internal override void ProgressPropertyChanged()
        {
            // Makes the same choice as RefreshDeterminateState, but the range branch only redraws
            // the existing segments; it does not rebuild them from RangeColors.
            if (RangeColors == null || RangeColors.Count == 0)
            {
                AddVisual(progressPath, Progress, StartAngle, EndAngle, indicatorOuterCoefficient, indicatorInnerCoefficient);
            }
            else
            {
                // The segment Paths are removed first. UpdateRangeColors then adds back only those
                // the new progress reaches, so slices above the value disappear.
                ClearVisual();
                UpdateRangeColors();
            }
            AddVisual(secondaryProgressPath, SecondaryProgress, StartAngle, EndAngle, indicatorOuterCoefficient, indicatorInnerCoefficient);
            // Custom content, or a hidden value, leaves the text as it is, so only the numeric
            // display follows each progress change.
            if (ProgressContent != null || !ShowProgressValue)
                return;
            UpdateProgressContent();
        }

        /// <summary>
        /// Thumb property changeed.
        /// </summary>
        internal override void ThumbPropertyChanged()
        {
            // Only the thumb is rebuilt, at the current indicator radii.
            AddIndicatorVisual(thumb, indicatorOuterCoefficient, indicatorInnerCoefficient, Thumb);
        }

        /// <summary>
        /// Initiates the indeterminate animation.
        /// </summary>
        internal override void InitiateIndeterminateAnimation()
        {
            // Any running animation is stopped before a new storyboard replaces it.
            if (storyboard != null && storyboard != null)
                storyboard.Stop();
            // Without the RotateTransform from AddIndeterminateVisual the rotate animation would
            // have no transform to animate, so nothing is started.
            if (isTransformAdded == false)
                return;
            storyboard = new Storyboard();

            // Animates StrokeDashOffset of the indeterminate path from 0 to 1 over
            // AnimationDuration, forever, with the optional easing.
            DoubleAnimation widthAnimation = new DoubleAnimation();
            widthAnimation.From = 0.0;
            widthAnimation.To = 1.0;
            widthAnimation.Duration = TimeSpan.FromMilliseconds(AnimationDuration.TotalMilliseconds);
            if (AnimationEasing != null)
                widthAnimation.EasingFunction = AnimationEasing;
            widthAnimation.RepeatBehavior = RepeatBehavior.Forever;

            Storyboard.SetTargetProperty(widthAnimation, new PropertyPath("StrokeDashOffset"));
            Storyboard.SetTarget(widthAnimation, indeterminateProgressPath);

            // Create a DoubleAnimation for the RenderTransform
            DoubleAnimation rotateAnimation = new DoubleAnimation();
            // One full turn per AnimationDuration, repeated forever. It shares the easing and
            // duration with the offset animation, so the two stay in step.
            rotateAnimation.From = 0.0;
            rotateAnimation.To = 360d;
            if (AnimationEasing != null)
                rotateAnimation.EasingFunction = AnimationEasing;
            rotateAnimation.Duration = TimeSpan.FromMilliseconds(AnimationDuration.TotalMilliseconds);
            rotateAnimation.RepeatBehavior = RepeatBehavior.Forever;


            // The path is indirect: it reaches the Angle of the RotateTransform set as
            // RenderTransform, so that transform must be a RotateTransform.
            Storyboard.SetTargetProperty(rotateAnimation, new PropertyPath("RenderTransform.(RotateTransform.Angle)"));
            Storyboard.SetTarget(rotateAnimation, indeterminateProgressPath);
            // Both animations sit in one storyboard, so a single Stop halts them together.
            storyboard.Children.Add(rotateAnimation);
            storyboard.Children.Add(widthAnimation);
            storyboard.Begin();
        }

        /// <summary>
        /// Redraws the spinning arc with the new fraction of a turn. isProgress false keeps the
        /// RotateTransform the path already has, so a running animation goes on turning it.
        /// </summary>
        internal override void OnIndeterminateIndicatorWidthChanged(double factor)
        {
            AddIndeterminateVisual(indeterminateProgressPath, factor, indicatorOuterCoefficient, indicatorInnerCoefficient, false);
        }

        /// <summary>
        /// Method gets called while applying the multi range colors.
        /// </summary>
        /// <param name="rangeColors">Specifies the collection of <see cref="RangeColor"/>.</param>
        internal override void ApplyMultiProgressColors(RangeColorCollection rangeColors)
        {
            base.ApplyMultiProgressColors(rangeColors);
            // Old segment Paths leave the grid before the list is emptied. Once the list is
            // cleared they could no longer be found to remove.
            ClearVisual();
            progressSegments.Clear();

            if (rangeColors != null)
            {
                progressPath.Visibility = Visibility.Hidden;
                // The 0..100 value scale and the sweep are each split into SegmentCount equal
                // slices. With 4 segments and the default sweep from 270 to 630, each slice covers
                // 25 units and 90 degrees.
                var rangeSize = 100d / SegmentCount;
                var angleSize = (EndAngle - StartAngle) / SegmentCount;
                // A single segment has no neighbours, so it gets no gap.
                var gapWidth = SegmentCount > 1 ? GapWidth : 0.0;
                double rangeStart = 0.0;
                double currentAngle = StartAngle;
                // Converts value units to degrees over the sweep. With Minimum 0, Maximum 100 and the
                // default 360 degree sweep this is 3.6 degrees per unit.
                var angleFactor = ((EndAngle - StartAngle) / (Maximum - Minimum));
                // Minimum is capped at 100, as UpdateRangeColors also does.
                var scaledMinimum = Math.Min(Minimum, 100);
                // A decreasing sweep counts as clockwise here. The half gap takes the same sign,
                // so AddRangePath moves both ends of a segment inward along the sweep.
                var clockwise = EndAngle < StartAngle;
                // Ranges are visited in order of Start, so each Start can be clamped against the
                // End of the range before it.
                var orderedRangeColors = RangeColors.OrderBy(a => a.Start);

                for (int i = 0; i < SegmentCount; i++)
                {
                    // Each segment stores both its angle span and its value span.
                    // UpdateRangeColors clips the ranges against the value span.
                    var segment = new ProgressSegment { StartAngle = currentAngle, 
                                                       EndAngle = currentAngle + angleSize, 
                                                       RangeStart = rangeStart, 
                                                       RangeEnd = rangeStart + rangeSize, 
                                                       ValidatedGapWidth = clockwise ? -gapWidth / 2 : +gapWidth / 2 };

                    // Reset for each segment, so the first range's Start is clamped against 0 on
                    // every pass.
                    double endValue = 0;
                    foreach (var color in orderedRangeColors)
                    {
                        // This changes the RangeColor objects themselves: each Start drops to the
                        // previous End if it was above it, so no hole is left between ranges. For
                        // example, 10..40 and 50..100 become 0..40 and 40..100.
                        color.Start = Math.Min(endValue, color.Start);
                        endValue = color.End;
                        var startOffset = color.Start - scaledMinimum;
                        // Offsets at or below the scaled minimum map to StartAngle.
                        var startAngle = startOffset > 0 ? (angleFactor * startOffset + StartAngle) : StartAngle;
                        // Computed like the start angle above. With Minimum 0 and the default
                        // sweep, an End of 50 gives 3.6 times 50 plus 270, which is 450 degrees.
                        var endOffset = color.End - scaledMinimum;
                        var endAngle = endOffset > 0 ? (angleFactor * endOffset + StartAngle) : StartAngle;
                        // A range joins the segment when its start angle lies in [segment start,
                        // segment end) or its end angle lies in (segment start, segment end]. A
                        // range that starts before the segment and ends after it matches neither
                        // test.
                        if (startAngle < segment.EndAngle && startAngle >= segment.StartAngle || endAngle <= segment.EndAngle && endAngle > segment.StartAngle)
                        {
                            segment.SegmentPaths.Add(new Path { Tag = color });
                        }

                        // The scan stops at the first range whose end angle passes this segment's
                        // end. Later ranges are neither tested nor clamped for this segment.
                        if(endAngle > segment.EndAngle)
                        {
                            break;
                        }
                    }

                    // The segment is kept even when no range matched it; it then has no Paths to
                    // draw.
                    progressSegments.Add(segment);
                    currentAngle += angleSize;
                    rangeStart += rangeSize;
                }

                // Draws the new segment Paths up to the current progress.
                UpdateRangeColors();
            }
            else
            {
                // With no collection, the plain primary arc is shown again.
                progressPath.Visibility = Visibility.Visible;
            }
        }
        #endregion

        #region Protected methods

        /// <summary>
        /// Called to re-measure a control.
        /// </summary>
        /// <param name="availableSize">The maximum size that the method can return.</param>
        /// <returns>The size of the Control, up to the maximum specified by <paramref name="availableSize" />.</returns>
        protected override Size MeasureOverride(Size availableSize)
        {
            // Stored before the base measure. The geometry builders read this size rather than
            // ActualWidth or ActualHeight.
            this.availableSize = availableSize;
            var result = base.MeasureOverride(availableSize);

            // An infinite height, as inside a vertical StackPanel, is replaced by MinHeight so
            // GetRadius stays finite. Layout still receives the unmodified base result.
            if (double.IsInfinity(availableSize.Height))
            {
                this.availableSize = new Size(availableSize.Width, MinHeight);
            }

            return result;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Rebuilds only the track for the new factors: a full ring in indeterminate mode,
        /// otherwise the full-sweep arc. The indicator radii are recomputed as well, but no
        /// indicator is redrawn here.
        /// </summary>
        private static void OnTrackCoefficientChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var circularProgressBar = d as CircularProgressBar;
            circularProgressBar.CalculateRadiusAndCenter();
            if (circularProgressBar.IsIndeterminate)
            {
                circularProgressBar.AddIndeterminateVisual(circularProgressBar.track, 1, circularProgressBar.trackOuterCoefficient, circularProgressBar.trackInnerCoefficient);
            }
            else
            {
                circularProgressBar.AddVisual(circularProgressBar.track, 100, circularProgressBar.StartAngle, circularProgressBar.EndAngle, circularProgressBar.trackOuterCoefficient, circularProgressBar.trackInnerCoefficient, true);
            }
        }

        /// <summary>
        /// Redraws the spinning arc in indeterminate mode. Otherwise it redraws the primary and
        /// secondary arcs through ProgressPropertyChanged. The thumb keeps its previous geometry.
        /// </summary>
        private static void OnIndicatorCoefficientChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var circularProgressBar = d as CircularProgressBar;
            circularProgressBar.CalculateRadiusAndCenter();

            if (circularProgressBar.IsIndeterminate)
            {
                circularProgressBar.AddIndeterminateVisual(circularProgressBar.indeterminateProgressPath, circularProgressBar.IndeterminateIndicatorWidth, circularProgressBar.indicatorOuterCoefficient, circularProgressBar.indicatorInnerCoefficient, true);
            }
            else
            {
                circularProgressBar.ProgressPropertyChanged();
            }
        }

        /// <summary>
        /// Picks the thumb's fill: a fixed solid colour when shown, Transparent when hidden. In
        /// both cases the thumb keeps its place and its geometry.
        /// </summary>
        private static void OnIsShowThumbChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var circularProgressBar = d as CircularProgressBar;
            circularProgressBar.IsShowThumb = (bool)e.NewValue;
            if (circularProgressBar.IsShowThumb)
            {
                circularProgressBar.thumb.Fill = new SolidColorBrush(Color.FromRgb(0, 200, 236));
            }
            else
            {
                circularProgressBar.thumb.Fill = new SolidColorBrush(Colors.Transparent);
            }
        }

        /// <summary>
        /// Re-texts and re-centres the label. In UpdateProgressContent, ProgressContent takes
        /// priority over the numeric value.
        /// </summary>
        private static void OnProgressBarContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var circularProgressBar = d as CircularProgressBar;
            circularProgressBar.UpdateProgressContent();
        }

        /// <summary>
        /// Turning the value off clears the label unless ProgressContent is set.
        /// </summary>
        private static void OnShowProgressValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var circularProgressBar = d as CircularProgressBar;
            circularProgressBar.UpdateProgressContent();
        }

        /// <summary>
        /// Angle changes rebuild every determinate visual. In indeterminate mode they are ignored,
        /// because that drawing uses neither StartAngle nor EndAngle.
        /// </summary>
        private static void OnCircularProgressValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var circularProgressBar = d as CircularProgressBar;

            if (circularProgressBar.IsIndeterminate)
                return;

            circularProgressBar.RefreshDeterminateState(false);
        }

        /// <summary>
        /// The angle is in radians from the positive X axis. WPF's Y axis grows downward, so
        /// increasing angles turn clockwise on screen. Radius 50 at 3π/2 from the centre (100,100)
        /// gives (100,50), the top.
        /// </summary>
        private static Point GetPoint(Point center, double radius, double angle)
        {
            return new Point(center.X + (radius * Math.Cos(angle)), center.Y + (radius * Math.Sin(angle)));
        }

        /// <summary>
        /// Blends from this range's colour to the next range's colour, or to the same colour when
        /// there is no next range. The direction value is the range midpoint as a fraction, (Start
        /// + End) / 200, shifted by ratio. For example, range 0..50 with ratio 0.75 gives 0.25 +
        /// 0.75 = 1.0.
        /// </summary>
        private static Brush GetGradientColor(RangeColor rangeColor, RangeColor nextRangeColor, double ratio)
        {
            Color startColor = rangeColor.Color;
            Color endColor = nextRangeColor != null ? nextRangeColor.Color : rangeColor.Color;
            GradientStopCollection gradientCol = new GradientStopCollection();
            gradientCol.Add(new GradientStop { Color = startColor, Offset = 0 });
            gradientCol.Add(new GradientStop { Color = endColor, Offset = 1 });
            var value = (rangeColor.End + rangeColor.Start) / 200 + ratio;

            return new LinearGradientBrush
            {
                StartPoint = GetStartPoint(value),
                EndPoint = GetEndPoint(value),
                GradientStops = gradientCol
            };
        }

        /// <summary>
        /// Maps value to a point in the brush's 0..1 box through squared sines, so the result
        /// repeats every 1 in value. For 1.0, x = 1 − sin²(1.75π) = 0.5 and y = sin²(π) = 0, giving
        /// the top centre.
        /// </summary>
        private static Point GetStartPoint(double value)
        {
            return new Point(1 - Math.Pow(Math.Sin(2 * Math.PI * ((value + 0.75) / 2)), 2), Math.Pow(Math.Sin(2 * Math.PI * ((value + 0) / 2)), 2));
        }

        /// <summary>
        /// Uses offsets 0.25 and 0.5 where GetStartPoint uses 0.75 and 0. For 1.0 this gives (0.5,
        /// 1), so that gradient runs from top to bottom.
        /// </summary>
        private static Point GetEndPoint(double value)
        {
            return new Point(1 - Math.Pow(Math.Sin(2 * Math.PI * ((value + 0.25) / 2)), 2), Math.Pow(Math.Sin(2 * Math.PI * ((value + 0.5) / 2)), 2));
        }

        /// <summary>
        /// Maps a 0..1 value linearly onto scaledMin..scaledMax; 0.5 onto 10..30 gives 20.
        /// </summary>
        private static double GetCustomRangeValue(double currentValue, double scaledMin, double scaledMax)
        {
            double originalMin = 0;
            double originalMax = 1;
            return scaledMin + (currentValue - originalMin) * (scaledMax - scaledMin) / (originalMax - originalMin);
        }

        /// <summary>
        /// The URI is relative, and BitmapImage resolves it. An ImageBrush stretches to fill by
        /// default, so the image covers the whole Border.
        /// </summary>
        private ImageBrush GetRingBGImage(string url)
        {
            Uri resourceUri = new Uri(url, UriKind.Relative);
            return new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(resourceUri));
        }


        /// <summary>
        /// Children are added in drawing order: background, track, spinning arc, secondary,
        /// primary, thumb, text. The primary arc therefore paints over the secondary one, and the
        /// text sits on top. Range-colour Paths added later by AddRangePath come after all of
        /// these.
        /// </summary>
        private void InitializeElements()
        {
            this.rootGrid = new Grid();
            border = new Border();
            var imgBr = GetRingBGImage("Images/home_circlebg.png");
            border.Background = imgBr;
            contentPanel = new Canvas();
            progressBarText = new TextBlock();
            // Re-centres the text horizontally whenever its size changes, so a wider number does
            // not drift right.
            progressBarText.SizeChanged += ProgressBarText_SizeChanged;
            contentPanel.Children.Add(progressBarText);
            this.Content = rootGrid;
            // Each fill takes the current dependency-property value. Later colour changes arrive
            // through ProgressVisualChanged, TrackVisualChanged and
            // OnSecondaryProgressColorChanged.
            this.track = new Path { Fill = TrackColor, UseLayoutRounding = true };
            this.indeterminateProgressPath = new Path { Fill = ProgressColor, UseLayoutRounding = true };
            this.progressPath = new Path { Fill = ProgressColor, UseLayoutRounding = true };
            this.secondaryProgressPath = new Path { Fill = SecondaryProgressColor, UseLayoutRounding = true };
            this.thumb = new Path { Fill = new SolidColorBrush(Color.FromRgb(0, 200, 236)), UseLayoutRounding = true };
            progressSegments = new ObservableCollection<ProgressSegment>();
            rootGrid.Children.Add(border);
            rootGrid.Children.Add(track);
            rootGrid.Children.Add(indeterminateProgressPath);
            rootGrid.Children.Add(secondaryProgressPath);
            rootGrid.Children.Add(progressPath);
            rootGrid.Children.Add(thumb);
            rootGrid.Children.Add(contentPanel);
        }

        /// <summary>
        /// Only the left edge is updated; the top stays where UpdateProgressContent last placed it.
        /// DesiredSize is already set by the Measure call in that method.
        /// </summary>
        private void ProgressBarText_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.PreviousSize == e.NewSize) return;
            var size = progressBarText.DesiredSize;
            Canvas.SetLeft(progressBarText, actualCenter.X - size.Width / 2);
        }

        private void AddIndicatorVisual(Path path, double outerCoefficient, double innerCoefficient, double value)
        {
            // Any earlier transform is removed before a new TransformGroup is built.
            path.ClearValue(RenderTransformProperty);
            PathGeometry pathgeoemtry = new PathGeometry { Figures = new PathFigureCollection() };
            PathFigure pathFlowData = new PathFigure();
            pathFlowData.StartPoint = new Point(0, 0);
            // The tip is at (0,0) and an 8-pixel base lies 6 pixels above it. The figure is left
            // open, but the Path only fills, and a fill treats the figure as closed.
            pathFlowData.Segments.Add(new PolyLineSegment(new[] { new Point(-4, -6), new Point(4, -6) }, false));
            pathgeoemtry.Figures.Add(pathFlowData);
            var matrix = new TransformGroup();
            // The clamped value's offset from Minimum is divided by the range width. With Minimum 0,
            // Maximum 100 and a value of 50 this gives 0.5.
            var percentage = ((Math.Min(Math.Max(value, Minimum), Maximum) - Minimum) / (Maximum - Minimum));
            // The thumb angle always runs over a fixed 270 degree arc starting at 90 degrees,
            // independent of StartAngle and EndAngle. A fraction of 0.5 gives 225 degrees.
            var angle = (270 * percentage + 90);
            var radians = HelperClass.DegreeToRadianConverter(angle);
            // The tip sits 4 pixels outside the inner radius. Rotating by the angle plus 90 turns
            // the base outward along the radius, so the tip points toward the centre. The rotation
            // is applied before the move.
            var indicatorCenter = GetPoint(actualCenter, innerCoefficient + 4, radians);
            matrix.Children.Add(new RotateTransform(angle + 90));
            matrix.Children.Add(new TranslateTransform(indicatorCenter.X, indicatorCenter.Y));
            path.RenderTransform = matrix;
            path.Data = pathgeoemtry;
        }

        /// <summary>
        /// Builds an annular arc from startAngle, optionally split into pieces with gaps and
        /// rounded ends. Values other than the track are first turned into a percentage of
        /// Minimum..Maximum, so a value at the midpoint becomes 50. On a 360 degree sweep from 270,
        /// that ends at 450.
        /// </summary>
        private void AddVisual(Path path, double value, double startAngle, double endAngle, double outerCoefficient, double innerCoefficient, bool isTrack = false)
        {
            var gapWidth = GapWidth;
            var segmentCount = SegmentCount;
            var cornerRadius = IndicatorCornerRadius;
            var scaledMinimum = Minimum;
            var scaledMaximum = Maximum;
            var currentAngle = startAngle;
            PathGeometry geometry = new PathGeometry { Figures = new PathFigureCollection() };
            var totalAngle = endAngle - startAngle;
            value = isTrack ? 100 : HelperClass.CalculatePercentage(value, scaledMinimum, scaledMaximum);
            endAngle = startAngle + value / 100 * totalAngle;
            // A full 360 degree result with one segment is drawn as two concentric ellipses below,
            // because an arc cannot start and end at the same point.
            var isCircle = Math.Abs(endAngle - startAngle) == 360;
            // A decreasing sweep counts as clockwise. The half gap and the corner shift take the
            // same sign, so they always move inward along the sweep.
            var isClockwise = endAngle < startAngle;
            var totalGap = isClockwise ? -gapWidth / 2 : gapWidth / 2;
            // The segment size comes from the whole sweep, not just the drawn part, so pieces keep
            // their positions as the value grows. 360 degrees in 4 segments gives 90 degrees each.
            var segmentAngle = totalAngle / segmentCount;
            var hasCornerRadius = cornerRadius > 0d;
            double angleShift;
            // The corner shift, in degrees, is the corner radius capped at a third of a segment.
            // In 90 degree segments a radius of 10 stays 10, and a radius of 40 becomes 30.
            if (hasCornerRadius)
            {
                var radius = isClockwise ? -cornerRadius : cornerRadius;
                var angleShiftCorner = segmentAngle / 3;
                angleShift = Math.Abs(radius) > Math.Abs(angleShiftCorner) ? angleShiftCorner : radius;
            }
            else
            {
                angleShift = 0;
            }

            var secondCornerEndAngle = HelperClass.DegreeToRadianConverter(endAngle);

            var secondCornerStartAngle = HelperClass.DegreeToRadianConverter(startAngle);
            // Only the pieces the drawn part reaches are built: 135 degrees of 90-degree segments
            // gives Ceiling(1.5) = 2.
            int segmentCounter = (int)Math.Ceiling((endAngle - startAngle) / segmentAngle);
            path.ClearValue(RenderTransformProperty);
            // After any AddVisual call, the next AddIndeterminateVisual with isProgress true gives
            // the spinning arc a fresh RotateTransform.
            isTransformAdded = false;
            if (segmentCount == 1 & isCircle)
            {
                Geometry geo = new GeometryGroup
                {
                    FillRule = FillRule.EvenOdd,
                    Children =
                    {

                        new EllipseGeometry{ Center = actualCenter, RadiusX =  outerCoefficient , RadiusY = outerCoefficient},
                        new EllipseGeometry{ Center = actualCenter,  RadiusX = innerCoefficient, RadiusY = innerCoefficient}
                    }
                };
                path.Data = geo;
            }
            else if (secondCornerEndAngle - secondCornerStartAngle != 0)
            {
                // Each piece's end is pulled back by the half gap and the shift, clipped to the
                // overall end, then pulled back by the shift once more. Its start moves forward by
                // the half gap and the shift. For example, from 270 with gap 4 and shift 10, the
                // first piece spans 282..338.
                for (int i = 0; i < segmentCounter; i++)
                {
                    var endingAngle = isClockwise ? Math.Max(currentAngle + segmentAngle - totalGap - angleShift, endAngle) : Math.Min(currentAngle + segmentAngle - totalGap - angleShift, endAngle);
                    var startAngle1 = currentAngle + totalGap + angleShift;
                    // The end never passes the start, so a very short last piece shrinks to zero
                    // width instead of reversing.
                    var endAngle1 = isClockwise ? Math.Min(startAngle1, endingAngle - angleShift) : Math.Max(startAngle1, endingAngle - angleShift);
                    var firstPointEndAngle = HelperClass.DegreeToRadianConverter(startAngle1);
                    var secondPointEndAngle = HelperClass.DegreeToRadianConverter(endAngle1);
                    // Outer points at the two edge angles, then inner points at the same angles.
                    // The figure runs along the outer arc forward, across to the inner edge, then
                    // along the inner arc back.
                    var firstEndingPointStartAngle = GetPoint(actualCenter, outerCoefficient, firstPointEndAngle);
                    var secondEndingPointStartAngle = GetPoint(actualCenter, outerCoefficient, secondPointEndAngle);
                    var firstStartingPointStartAngle = GetPoint(actualCenter, innerCoefficient, firstPointEndAngle);
                    var firstStartingPointEndAngle = GetPoint(actualCenter, innerCoefficient, secondPointEndAngle);
                    var figure = new PathFigure { StartPoint = firstEndingPointStartAngle };
                    // The sweep direction follows the sign of the angle difference. IsLargeArc
                    // picks the longer of the two possible arcs when a piece spans more than 180
                    // degrees.
                    figure.Segments.Add(new ArcSegment
                    {
                        Point = secondEndingPointStartAngle,
                        Size = new Size(outerCoefficient, outerCoefficient),
                        RotationAngle = secondPointEndAngle - firstPointEndAngle,
                        IsLargeArc = Math.Abs(secondPointEndAngle - firstPointEndAngle) > Math.PI,
                        SweepDirection = firstPointEndAngle < secondPointEndAngle ? SweepDirection.Clockwise : SweepDirection.Counterclockwise
                    });


                    // Rounded ends: each cap is a cubic Bezier from the outer edge to the inner
                    // edge. Its control points lie on both radii, 4/3 of the shift beyond the
                    // piece edge, so the cap bulges outward along the sweep.
                    if (hasCornerRadius)
                    {
                        var addedAngle = HelperClass.DegreeToRadianConverter(angleShift * 4 / 3);

                        var cubicFirstCurveFirstPoint = GetPoint(actualCenter, outerCoefficient, secondPointEndAngle + addedAngle);

                        var cubicFirstCurveSecondPoint = GetPoint(actualCenter, innerCoefficient, secondPointEndAngle + addedAngle);

                        var cubicSecondCurveFirstPoint = GetPoint(actualCenter, outerCoefficient, firstPointEndAngle - addedAngle);

                        var cubicSecondCurveSecondPoint = GetPoint(actualCenter, innerCoefficient, firstPointEndAngle - addedAngle);

                        figure.Segments.Add(new BezierSegment { Point1 = cubicFirstCurveFirstPoint, Point2 = cubicFirstCurveSecondPoint, Point3 = firstStartingPointEndAngle });
                        figure.Segments.Add(new ArcSegment
                        {
                            Point = firstStartingPointStartAngle,
                            Size = new Size(innerCoefficient, innerCoefficient),
                            RotationAngle = secondPointEndAngle - firstPointEndAngle,
                            IsLargeArc = Math.Abs(secondPointEndAngle - firstPointEndAngle) > Math.PI,
                            SweepDirection = firstPointEndAngle < secondPointEndAngle ? SweepDirection.Counterclockwise : SweepDirection.Clockwise,
                        });
                        figure.Segments.Add(new BezierSegment { Point1 = cubicSecondCurveSecondPoint, Point2 = cubicSecondCurveFirstPoint, Point3 = firstEndingPointStartAngle });
                    }
                    else
                    {
                        // Without rounding, a straight radial line joins the outer end to the
                        // inner end. After the inner arc below, IsClosed adds the radial line back
                        // to the start.
                        figure.Segments.Add(new LineSegment { Point = firstStartingPointEndAngle });
                    }
                    if (!hasCornerRadius)
                    {
                        figure.Segments.Add(new ArcSegment
                        {
                            Point = firstStartingPointStartAngle,
                            Size = new Size(innerCoefficient, innerCoefficient),
                            RotationAngle = secondPointEndAngle - firstPointEndAngle,
                            IsLargeArc = Math.Abs(secondPointEndAngle - firstPointEndAngle) > Math.PI,
                            SweepDirection = firstPointEndAngle < secondPointEndAngle ? SweepDirection.Counterclockwise : SweepDirection.Clockwise,
                        });
                    }
                    figure.IsClosed = true;
                    geometry.Figures.Add(figure);
                    // The next piece starts from this piece's end plus the half gap and the shift,
                    // not from a multiple of segmentAngle. In the example above, that is 338 + 2 +
                    // 10 = 350.
                    currentAngle = endAngle1 + totalGap + angleShift;
                }

                path.Data = geometry;
            }
            else
            {
                // A zero-length sweep, such as a value at Minimum, leaves no geometry at all.
                path.Data = null;
            }

            // Every call gets a new drop shadow with a fixed colour and a 20-pixel blur, including
            // calls for the track. ShadowDepth 0 makes it a glow around the shape.
            var progressDropShadowEffect = new DropShadowEffect { Color = Color.FromArgb(0xCC, 0x0E, 0xD8, 0xCC), ShadowDepth = 0, BlurRadius = 20 };
            path.Effect = progressDropShadowEffect;
        }

        /// <summary>
        /// Draws one range slice between two 0..100 values as a plain annular slice on the
        /// indicator radii, with no rounded corners. startGap moves the start forward and endGap
        /// pulls the end back, both in degrees.
        /// </summary>
        private void AddRangePath(Path path, double start, double end, Brush fillColor, double startGap = 0, double endGap = 0)
        {
            PathGeometry geometry = new PathGeometry { Figures = new PathFigureCollection() };
            var startAngle = ConvertValueToAngle(start) + StartAngle + startGap;
            // The end never falls before the start, so a range cut to nothing becomes a zero-width
            // slice.
            var endingAngle = Math.Max(startAngle, ConvertValueToAngle(end) + StartAngle - endGap);
            var startAngleRadians = HelperClass.DegreeToRadianConverter(startAngle);
            var endingAngleRadians = HelperClass.DegreeToRadianConverter(endingAngle);
            var outerCoefficientFirstRange = GetPoint(actualCenter, indicatorOuterCoefficient, startAngleRadians);
            var outerCoefficientSecondRange = GetPoint(actualCenter, indicatorOuterCoefficient, endingAngleRadians);
            var innerCoefficientFirstRange = GetPoint(actualCenter, indicatorInnerCoefficient, startAngleRadians);
            var innerCoefficientSecondRange = GetPoint(actualCenter, indicatorInnerCoefficient, endingAngleRadians);
            geometry.Figures.Add(new PathFigure
            {
                StartPoint = outerCoefficientFirstRange,
                Segments = {      new ArcSegment
                                  {
                                      Point = outerCoefficientSecondRange,
                                      Size = new Size(indicatorOuterCoefficient, indicatorOuterCoefficient),
                                      RotationAngle = endingAngleRadians - startAngleRadians,
                                      IsLargeArc = Math.Abs(endingAngleRadians - startAngleRadians) > Math.PI,
                                      SweepDirection = startAngleRadians < endingAngleRadians ? SweepDirection.Clockwise : SweepDirection.Counterclockwise
                                  },
                                  new LineSegment { Point = innerCoefficientSecondRange },
                                  new ArcSegment
                                  {
                                      Point = innerCoefficientFirstRange,
                                      Size = new Size (indicatorInnerCoefficient, indicatorInnerCoefficient),
                                      RotationAngle = endingAngleRadians - startAngleRadians,
                                      IsLargeArc = Math.Abs(endingAngleRadians - startAngleRadians) > Math.PI,
                                      SweepDirection = startAngleRadians < endingAngleRadians ? SweepDirection.Counterclockwise : SweepDirection.Clockwise
                                  }
                              },
                IsClosed = true
            });
            path.Data = geometry;
            path.Fill = fillColor;
            // Each Path is added to the grid only on first use. Later calls just replace its
            // geometry and fill.
            if (rootGrid.Children.Contains(path))
                return;
            rootGrid.Children.Add(path);
        }

        /// <summary>
        /// Walks the segments in order and draws any segment whose start the progress angle has
        /// reached. Each range in it is drawn from its clipped start up to the lesser of its
        /// clipped end and the progress. The last range reached therefore ends at the current
        /// value.
        /// </summary>
        private void UpdateRangeColors()
        {
            // Minimum and Maximum are capped at 100 before they become the scale for both the
            // progress and the range boundaries.
            var scaledMinimum = Math.Min(Minimum, 100);
            var scaledMaximum = Math.Min(Maximum, 100);
            var convertedProgress = HelperClass.CalculatePercentage(Progress, scaledMinimum, scaledMaximum);
            bool pathAdded = false;
            bool pathEndAdded = false;
            // StartAngle as a fraction of a turn (0.75 for 270) is passed as the ratio to
            // GetGradientColor, so every gradient turns with the start angle.
            double startValue = StartAngle / 360;
            for (int i = 0; i < progressSegments.Count; i++)
            {
                var segment = progressSegments[i];
                // Adding StartAngle gives the same absolute angles the segments were built with in
                // ApplyMultiProgressColors.
                if (ConvertValueToAngle(convertedProgress) + StartAngle >= segment.StartAngle)
                {
                    var previousSegment = i > 0 ? progressSegments[i - 1] : null;
                    for (int j = 0; j < segment.SegmentPaths.Count; j++)
                    {
                        var progressPath = segment.SegmentPaths[j];

                        // The next range supplies a gradient's end colour. With a single segment,
                        // the last range wraps round to the first.
                        var nextPath = j < segment.SegmentPaths.Count - 1 ? segment.SegmentPaths[j + 1] : SegmentCount == 1 ? segment.SegmentPaths[0] : null;
                        // Only the first and last ranges of a segment carry its half gap, so gaps
                        // appear between segments, not between ranges.
                        var startGap = j == 0 ? segment.ValidatedGapWidth : 0;
                        var endGap = j == segment.SegmentPaths.Count - 1 ? segment.ValidatedGapWidth : 0;
                        var valueData = progressPath.Tag as RangeColor;
                        var startValueFactor = HelperClass.CalculatePercentage(Math.Max(valueData.Start, segment.RangeStart), scaledMinimum, scaledMaximum);
                        var endValueFactor = HelperClass.CalculatePercentage(Math.Min(valueData.End, segment.RangeEnd), scaledMinimum, scaledMaximum);
                        if (convertedProgress >= startValueFactor)
                        {
                            var previousPath = j > 0 ? segment.SegmentPaths[j - 1] : null;
                            var fillColor = valueData.IsGradient ? GetGradientColor(valueData, nextPath != null ? nextPath.Tag as RangeColor : null, startValue) : new SolidColorBrush(valueData.Color);
                            AddRangePath(progressPath, startValueFactor, Math.Min(endValueFactor, convertedProgress), fillColor, startGap, endGap);
                            // Only once per update: the first time a range after index 0 is
                            // reached, the range before it is redrawn to its full clipped end. Its
                            // gradient then ends in this range's colour, and only a second range
                            // gets the start gap.
                            if (previousPath != null && !pathAdded)
                            {
                                RangeColor previousColor = (previousPath.Tag as RangeColor);
                                var previousFillColor = previousColor.IsGradient ? GetGradientColor(previousColor, valueData, startValue) : new SolidColorBrush(previousColor.Color);
                                var previousStartValueFactor = HelperClass.CalculatePercentage(Math.Max(previousColor.Start, segment.RangeStart), scaledMinimum, scaledMaximum);
                                var previousEndValueFactor = HelperClass.CalculatePercentage(Math.Min(previousColor.End, segment.RangeEnd), scaledMinimum, scaledMaximum);
                                AddRangePath(previousPath, previousStartValueFactor, previousEndValueFactor, previousFillColor, j == 1 ? segment.ValidatedGapWidth : 0);
                                pathAdded = true;
                            }
                        }
                    }
                    // Only once per update: at the first reached segment that has a predecessor,
                    // every range of that predecessor is redrawn in full, without the limit of the
                    // current progress.
                    if (previousSegment != null && !pathEndAdded)
                    {
                        for (int j = 0; j < previousSegment.SegmentPaths.Count; j++)
                        {
                            var path = previousSegment.SegmentPaths[j];
                            var valueData = path.Tag as RangeColor;
                            // Filled as in the pass above: a gradient blends into the next range of
                            // the segment.
                            var nextPath = j < previousSegment.SegmentPaths.Count - 1 ? previousSegment.SegmentPaths[j + 1].Tag as RangeColor : null;
                            var fillColor = valueData.IsGradient ? GetGradientColor(valueData, nextPath, startValue) : new SolidColorBrush(valueData.Color);
                            var startGap = j == 0 ? previousSegment.ValidatedGapWidth : 0;
                            var endGap = j == previousSegment.SegmentPaths.Count - 1 ? previousSegment.ValidatedGapWidth : 0;
                            var startValueFactor = HelperClass.CalculatePercentage(Math.Max(valueData.Start, previousSegment.RangeStart), scaledMinimum, scaledMaximum);
                            var endValueFactor = HelperClass.CalculatePercentage(Math.Min(valueData.End, previousSegment.RangeEnd), scaledMinimum, scaledMaximum);
                            AddRangePath(path, startValueFactor, endValueFactor, fillColor, startGap, endGap);
                        }
                        pathEndAdded = true;
                    }
                }
            }
        }

        /// <summary>
        /// Removes each segment Path from the grid but keeps it in progressSegments, so
        /// AddRangePath can add the same Path objects back later.
        /// </summary>
        private void ClearVisual()
        {
            if (progressSegments != null && progressSegments.Count > 0)
            {
                foreach (var item in progressSegments)
                {
                    foreach (var path in item.SegmentPaths)
                    {
                        if (rootGrid.Children.Contains(path))
                            rootGrid.Children.Remove(path);
                    }
                }
            }
        }

        /// <summary>
        /// Maps a 0..100 percentage onto the sweep relative to StartAngle. On the default 360
        /// degree sweep, 25 is 90 degrees.
        /// </summary>
        private double ConvertValueToAngle(double value)
        {
            var angle = (EndAngle - StartAngle) / 100;
            return value * angle;
        }

        /// <summary>
        /// factor is the fraction of a turn to draw. Exactly 1 gives a full ring of two ellipses,
        /// and the even-odd fill leaves the hole. Any other factor gives a slice from 0 degrees,
        /// the positive X axis, to factor times 360 degrees clockwise; 0.25 is a quarter ring
        /// ending at the bottom.
        /// </summary>
        private void AddIndeterminateVisual(Path path, double factor, double outerCoefficient, double innerCoefficient, bool isProgress = false)
        {
            if (factor == 1)
            {
                path.Data = new GeometryGroup
                {
                    FillRule = FillRule.EvenOdd,
                    Children=
                    {
                       new EllipseGeometry{ Center = actualCenter, RadiusX =  outerCoefficient , RadiusY = outerCoefficient},
                       new EllipseGeometry{ Center = actualCenter,  RadiusX = innerCoefficient, RadiusY = innerCoefficient}
                    }
                };
            }
            else
            {
                PathGeometry geometry = new PathGeometry { Figures = new PathFigureCollection() };

                var startAngleRadians = HelperClass.DegreeToRadianConverter(0);
                var endingAngleRadians = HelperClass.DegreeToRadianConverter(factor * 360);

                var outerCoefficientFirstRange = GetPoint(actualCenter, outerCoefficient, startAngleRadians);
                var outerCoefficientSecondRange = GetPoint(actualCenter, outerCoefficient, endingAngleRadians);
                var innerCoefficientFirstRange = GetPoint(actualCenter, innerCoefficient, startAngleRadians);
                var innerCoefficientSecondRange = GetPoint(actualCenter, innerCoefficient, endingAngleRadians);
                geometry.Figures.Add(new PathFigure
                {
                    StartPoint = outerCoefficientFirstRange,
                    Segments = {
                                new ArcSegment
                                {
                                    Point = outerCoefficientSecondRange,
                                    Size = new Size(outerCoefficient, outerCoefficient),
                                    RotationAngle = endingAngleRadians - startAngleRadians,
                                    IsLargeArc = Math.Abs(endingAngleRadians - startAngleRadians) > Math.PI,
                                    SweepDirection = SweepDirection.Clockwise
                                },
                                new LineSegment { Point = innerCoefficientSecondRange },
                                new ArcSegment
                                {
                                    Point = innerCoefficientFirstRange,
                                    Size = new Size (innerCoefficient, innerCoefficient),
                                    RotationAngle = endingAngleRadians - startAngleRadians,
                                    IsLargeArc = Math.Abs(endingAngleRadians - startAngleRadians) > Math.PI,
                                    SweepDirection = SweepDirection.Counterclockwise
                                }
                              },
                    IsClosed = true
                });
                path.Data = geometry;
            }

            // Check if transformation is applied previously
            if (isProgress == false || isTransformAdded == true)
                return;

            // The origin is relative to the Path's own render size, so the rotation turns about
            // the element's centre, not about actualCenter.
            path.RenderTransformOrigin = new Point(0.5, 0.5);
            path.RenderTransform = new RotateTransform();
            isTransformAdded = true;
        }

        /// <summary>
        /// Turns the four radius factors into pixel radii using half the smaller available
        /// dimension. At 300 by 200 that half is 100, so the default track radii become 75 and 70.
        /// </summary>
        private void CalculateRadiusAndCenter()
        {
            var totalSize = GetRadius();
            trackOuterCoefficient = TrackOuterRadius * totalSize;
            trackInnerCoefficient = totalSize * TrackInnerRadius;
            indicatorOuterCoefficient = totalSize * IndicatorOuterRadius;
            indicatorInnerCoefficient = totalSize * IndicatorInnerRadius;

            if (IsIndeterminate)
            {
                actualCenter = new Point(availableSize.Width * 0.5, availableSize.Height * 0.5);
            }
            else
            {
                // In determinate mode the centre comes from HelperClass.GetActualCenter, given the
                // box centre, the outer track radius and both angles.
                actualCenter = HelperClass.GetActualCenter(new Point(availableSize.Width * 0.5, availableSize.Height * 0.5), trackOuterCoefficient, StartAngle, EndAngle);
            }
        }

        private double GetRadius()
        {
            // Zero before the first measure, because availableSize starts as an empty Size; all
            // radii then collapse to zero.
            return Math.Min(availableSize.Width, availableSize.Height) / 2;
        }

        private void UpdateProgressContent()
        {
            // Returns only if the text block has not been created yet; InitializeElements creates
            // it in the constructor.
            if (progressBarText == null)
                return;
            // The old text is cleared; the branches below set the new one, if any.
            progressBarText.ClearValue(TextBlock.TextProperty);
            // Measure is constrained to a square as wide as the larger track diameter, so
            // DesiredSize is known at once and the text can be centred before layout runs.
            var availableRadius = Math.Max(trackOuterCoefficient, trackInnerCoefficient);
            var maximumDistance = availableRadius * 2;
            double hOffset = 0;
            double vOffset = 0;

            // ProgressContent takes priority over the numeric value. With neither, the text stays
            // empty and both offsets stay 0.
            if(ProgressContent != null)
            {
                progressBarText.Foreground = new SolidColorBrush(Colors.White);
                progressBarText.Text = ProgressContent.ToString();               
                progressBarText.FontSize = 20;
                progressBarText.Measure(new Size(maximumDistance, maximumDistance));
                hOffset = progressBarText.DesiredSize.Width / 2;
                vOffset = progressBarText.DesiredSize.Height / 2;
            } else if (ShowProgressValue && !IsIndeterminate) {
                progressBarText.Foreground = new SolidColorBrush(Colors.White);          
                progressBarText.FontSize = 32;
                // Progress is shown rounded to three decimals with no unit, in the current
                // culture's number format: 42.12345 shows as 42.123.
                progressBarText.Text = Math.Round(Progress, 3).ToString();
                // The weight and family set here are not reset by the content branch above, so
                // they carry over once this branch has run.
                progressBarText.FontWeight = FontWeights.Bold;
                // The family is looked up in the application's fonts folder through a pack URI.
                progressBarText.FontFamily = new FontFamily(new Uri("pack://application:,,,/fonts/"), "./#Predator");
                progressBarText.Measure(new Size(maximumDistance, maximumDistance));
                hOffset = progressBarText.DesiredSize.Width / 2;
                vOffset = progressBarText.DesiredSize.Height / 2;
            }

            // Half the measured size is subtracted so the text's centre sits on the ring centre.
            Canvas.SetLeft(progressBarText, actualCenter.X - hOffset);
            Canvas.SetTop(progressBarText, actualCenter.Y - vOffset);
        }

        #endregion
    }
}
