/*
 * Base for the circular and linear progress bars: it holds the shared dependency properties and
 * turns each change into a call on an overridable hook. Layout-affecting properties (range,
 * segments, gaps, corner radius, range colours, mode) funnel into Refresh. Refresh picks the
 * determinate or indeterminate redraw from IsIndeterminate. Progress, Thumb, the brushes and the
 * indicator width call narrower hooks, so a value change redraws only what depends on it.
 * Animation settings matter only in indeterminate mode. The secondary-progress callbacks dispatch
 * on the concrete bar type instead of a virtual hook. A size change always redraws everything.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace ZentaTia.Control
{
    /// <summary>
    /// Dependency properties shared by the circular and linear progress bars. Each property change
    /// calls the hook of the derived bar that redraws what depends on it; a size change redraws
    /// everything through Refresh.
    /// </summary>
    public abstract class ProgressBarBase : ContentControl
    {
        /// <summary>
        /// A value change calls only ProgressPropertyChanged, not the full Refresh, so frequent
        /// updates avoid rebuilding the layout.
        /// </summary>
        public static readonly DependencyProperty ProgressProperty =
            DependencyProperty.Register("Progress", typeof(double), typeof(ProgressBarBase), new PropertyMetadata(0d, (d, e) => ((ProgressBarBase)d).ProgressPropertyChanged()));

        /// <summary>
        /// Its callback reaches the derived bar through a type test, because no virtual hook for it
        /// exists here.
        /// </summary>
        public static readonly DependencyProperty SecondaryProgressProperty =
            DependencyProperty.Register("SecondaryProgress", typeof(double), typeof(ProgressBarBase), new PropertyMetadata(0d, OnSecondaryProgressChanged));

        /// <summary>
        /// Minimum and Maximum bound the value range; either change redraws everything through
        /// Refresh.
        /// </summary>
        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register("Minimum", typeof(double), typeof(ProgressBarBase), new PropertyMetadata(0d, OnLayoutPropertyChanged));

        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register("Maximum", typeof(double), typeof(ProgressBarBase), new PropertyMetadata(100d, OnLayoutPropertyChanged));

        /// <summary>
        /// Thumb changes call only ThumbPropertyChanged.
        /// </summary>
        public static readonly DependencyProperty ThumbProperty =
            DependencyProperty.Register("Thumb", typeof(double), typeof(ProgressBarBase), new PropertyMetadata(0d, (d, e) => ((ProgressBarBase)d).ThumbPropertyChanged()));

        /// <summary>
        /// The default of 1 draws the bar as a single segment; changing it rebuilds the layout.
        /// </summary>
        public static readonly DependencyProperty SegmentCountProperty =
            DependencyProperty.Register("SegmentCount", typeof(int), typeof(ProgressBarBase), new PropertyMetadata(1, OnLayoutPropertyChanged));

        public static readonly DependencyProperty GapWidthProperty =
            DependencyProperty.Register("GapWidth", typeof(double), typeof(ProgressBarBase), new PropertyMetadata(0d, OnLayoutPropertyChanged));

        public static readonly DependencyProperty IndicatorCornerRadiusProperty =
            DependencyProperty.Register("IndicatorCornerRadius", typeof(double), typeof(ProgressBarBase), new PropertyMetadata(0d, OnLayoutPropertyChanged));

        /// <summary>
        /// The default 0.25 makes the indeterminate indicator cover a quarter of the track; the new
        /// value goes straight to the derived hook.
        /// </summary>
        public static readonly DependencyProperty IndeterminateIndicatorWidthProperty =
            DependencyProperty.Register("IndeterminateIndicatorWidth", typeof(double), typeof(ProgressBarBase), new PropertyMetadata(0.25, (d, e) => ((ProgressBarBase)d).OnIndeterminateIndicatorWidthChanged((double)e.NewValue)));

        /// <summary>
        /// A metadata default of reference type is one object, so every bar that leaves TrackColor
        /// unset shares this brush; a change calls TrackVisualChanged.
        /// </summary>
        public static readonly DependencyProperty TrackColorProperty =
            DependencyProperty.Register("TrackColor", typeof(Brush), typeof(ProgressBarBase), new PropertyMetadata(new SolidColorBrush(Color.FromRgb(0x3C, 0x3C, 0x3C)), (d, e) => ((ProgressBarBase)d).TrackVisualChanged()));

        /// <summary>
        /// A change calls ProgressVisualChanged only; bars that leave ProgressColor unset share the
        /// default brush.
        /// </summary>
        public static readonly DependencyProperty ProgressColorProperty =
            DependencyProperty.Register("ProgressColor", typeof(Brush), typeof(ProgressBarBase), new PropertyMetadata(new SolidColorBrush(Color.FromRgb(0x00, 0xC8, 0xEC)), (d, e) => ((ProgressBarBase)d).ProgressVisualChanged()));

        public static readonly DependencyProperty SecondaryProgressColorProperty =
            DependencyProperty.Register("SecondaryProgressColor", typeof(Brush), typeof(ProgressBarBase), new PropertyMetadata(new SolidColorBrush(Color.FromRgb(0x80, 0x80, 0x80)), OnSecondaryProgressColorChanged));

        /// <summary>
        /// Only assigning a new collection triggers Refresh; adding to or editing the existing
        /// collection does not pass through this callback.
        /// </summary>
        public static readonly DependencyProperty RangeColorsProperty =
            DependencyProperty.Register("RangeColors", typeof(RangeColorCollection), typeof(ProgressBarBase), new PropertyMetadata(null, OnLayoutPropertyChanged));

        /// <summary>
        /// Switching the mode goes through Refresh, which picks the matching redraw.
        /// </summary>
        public static readonly DependencyProperty IsIndeterminateProperty =
            DependencyProperty.Register("IsIndeterminate", typeof(bool), typeof(ProgressBarBase), new PropertyMetadata(false, OnLayoutPropertyChanged));

        /// <summary>
        /// Default one second; changes to duration or easing restart the indeterminate animation
        /// only while IsIndeterminate is set.
        /// </summary>
        public static readonly DependencyProperty AnimationDurationProperty =
            DependencyProperty.Register("AnimationDuration", typeof(TimeSpan), typeof(ProgressBarBase), new PropertyMetadata(TimeSpan.FromSeconds(1), OnAnimationChanged));

        public static readonly DependencyProperty AnimationEasingProperty =
            DependencyProperty.Register("AnimationEasing", typeof(IEasingFunction), typeof(ProgressBarBase), new PropertyMetadata(null, OnAnimationChanged));

        /// <summary>
        /// The geometry depends on the actual size, so every resize redraws the whole bar.
        /// </summary>
        protected ProgressBarBase()
        {
            SizeChanged += (s, e) => Refresh();
        }

        public double Progress
        {
            get { return (double)GetValue(ProgressProperty); }
            set { SetValue(ProgressProperty, value); }
        }

        public double SecondaryProgress
        {
            get { return (double)GetValue(SecondaryProgressProperty); }
            set { SetValue(SecondaryProgressProperty, value); }
        }

        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public double Maximum
        {
            get { return (double)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public double Thumb
        {
            get { return (double)GetValue(ThumbProperty); }
            set { SetValue(ThumbProperty, value); }
        }

        public int SegmentCount
        {
            get { return (int)GetValue(SegmentCountProperty); }
            set { SetValue(SegmentCountProperty, value); }
        }

        public double GapWidth
        {
            get { return (double)GetValue(GapWidthProperty); }
            set { SetValue(GapWidthProperty, value); }
        }

        public double IndicatorCornerRadius
        {
            get { return (double)GetValue(IndicatorCornerRadiusProperty); }
            set { SetValue(IndicatorCornerRadiusProperty, value); }
        }

        /// <summary>
        /// Share of the track the indeterminate indicator covers, from 0 to 1.
        /// </summary>
        public double IndeterminateIndicatorWidth
        {
            get { return (double)GetValue(IndeterminateIndicatorWidthProperty); }
            set { SetValue(IndeterminateIndicatorWidthProperty, value); }
        }

        public Brush TrackColor
        {
            get { return (Brush)GetValue(TrackColorProperty); }
            set { SetValue(TrackColorProperty, value); }
        }

        public Brush ProgressColor
        {
            get { return (Brush)GetValue(ProgressColorProperty); }
            set { SetValue(ProgressColorProperty, value); }
        }

        public Brush SecondaryProgressColor
        {
            get { return (Brush)GetValue(SecondaryProgressColorProperty); }
            set { SetValue(SecondaryProgressColorProperty, value); }
        }

        public RangeColorCollection RangeColors
        {
            get { return (RangeColorCollection)GetValue(RangeColorsProperty); }
            set { SetValue(RangeColorsProperty, value); }
        }

        public bool IsIndeterminate
        {
            get { return (bool)GetValue(IsIndeterminateProperty); }
            set { SetValue(IsIndeterminateProperty, value); }
        }

        public TimeSpan AnimationDuration
        {
            get { return (TimeSpan)GetValue(AnimationDurationProperty); }
            set { SetValue(AnimationDurationProperty, value); }
        }

        public IEasingFunction AnimationEasing
        {
            get { return (IEasingFunction)GetValue(AnimationEasingProperty); }
            set { SetValue(AnimationEasingProperty, value); }
        }

        /// <summary>
        /// Redraws the bar in its current state.
        /// </summary>
        public void Refresh()
        {
            // In determinate mode the hook always receives false from here.
            if (IsIndeterminate)
                RefreshIndeterminateState();
            else
                RefreshDeterminateState(false);
        }

        /// <summary>
        /// The hooks below do nothing by default; each derived bar overrides those it needs, and
        /// the property callbacks above call them.
        /// </summary>
        internal virtual void RefreshDeterminateState(bool isIndeterminate)
        {
        }

        internal virtual void RefreshIndeterminateState()
        {
        }

        internal virtual void ProgressVisualChanged()
        {
        }

        internal virtual void TrackVisualChanged()
        {
        }

        internal virtual void ProgressPropertyChanged()
        {
        }

        /// <summary>
        /// Called from OnAnimationChanged when duration or easing changes while the bar is
        /// indeterminate.
        /// </summary>
        internal virtual void InitiateIndeterminateAnimation()
        {
        }

        /// <summary>
        /// Receives the new IndeterminateIndicatorWidth value directly, for example 0.25.
        /// </summary>
        internal virtual void OnIndeterminateIndicatorWidthChanged(double factor)
        {
        }

        internal virtual void SetGradientProgress()
        {
        }

        internal virtual void ThumbPropertyChanged()
        {
        }

        internal virtual void ApplyMultiProgressColors(RangeColorCollection rangeColors)
        {
        }

        /// <summary>
        /// Shared callback for every property whose change alters the layout.
        /// </summary>
        private static void OnLayoutPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ProgressBarBase)d).Refresh();
        }

        /// <summary>
        /// In determinate mode animation changes are dropped; a later switch to indeterminate goes
        /// through Refresh and the derived indeterminate redraw.
        /// </summary>
        private static void OnAnimationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var bar = (ProgressBarBase)d;
            if (bar.IsIndeterminate)
                bar.InitiateIndeterminateAnimation();
        }

        private static void OnSecondaryProgressChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only the circular and linear bars react; any other derived bar ignores secondary
            // progress changes.
            if (d is CircularProgressBar circular)
                circular.SecondaryProgressChanged();
            else if (d is LinearProgressBar linear)
                linear.SecondaryProgressChanged();
        }

        private static void OnSecondaryProgressColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Dispatches by type like OnSecondaryProgressChanged; other derived bars ignore colour
            // changes.
            if (d is CircularProgressBar circular)
                circular.OnSecondaryProgressColorChanged();
            else if (d is LinearProgressBar linear)
                linear.OnSecondaryProgressColorChanged();
        }
    }
}
