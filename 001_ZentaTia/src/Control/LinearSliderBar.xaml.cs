/*
 * A user control that mirrors its dependency properties into a private LinearSliderBarViewModel,
 * which serves as the data context of its inner LayoutRoot. Each property-changed callback copies
 * the new value into the view model. ProgressValue goes through its CLR setter to get there. Value
 * changes reported to Slider_ValueChanged go the other way, out as the parameter of
 * ProgressCommand.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace ZentaTia.Control
{
    /// <summary>
    /// Interaction logic for LinearSliderBar.xaml
    /// </summary>
    public partial class LinearSliderBar : UserControl
    {

        /// <summary>
        /// Assigned in the constructor only after InitializeComponent, so property changes applied
        /// while that call runs reach the callbacks below while this is still null, which is why
        /// they test for it.
        /// </summary>
        LinearSliderBarViewModel model;
        public LinearSliderBar()
        {
            InitializeComponent();
            // The control's own view model is the DataContext of its inner grid only, so bindings
            // set on the control by a parent still resolve against the parent's DataContext. The
            // property callbacks below reach the view model through the field.
            model = new LinearSliderBarViewModel();
            // Load the view model as the data context
            LayoutRoot.DataContext = model;
        }

        /// <summary>
        /// Runs ProgressCommand with the new value as its parameter, without asking CanExecute
        /// first, and does nothing when no command is set.
        /// </summary>
        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (ProgressCommand != null)
                ProgressCommand.Execute(e.NewValue);
        }
        /// <summary>
        /// No default value is given, so it starts at 0.0, and the callback fires only when a
        /// different value is set.
        /// </summary>
        public static readonly DependencyProperty ProgressValueProperty = DependencyProperty.Register(
           "ProgressValue",
           typeof(double),
           typeof(LinearSliderBar),
           new FrameworkPropertyMetadata
           {
               PropertyChangedCallback = OnValueChanged
           });

        public static readonly DependencyProperty ProgressCommandProperty = DependencyProperty.Register("ProgressCommand", typeof(ICommand), typeof(LinearSliderBar), new PropertyMetadata(null));


        /// <summary>  
        /// 是否编辑进度  
        /// </summary>  
        public static readonly DependencyProperty ProgressIsEditingProperty = DependencyProperty.Register(
       "ProgressIsEditing",
       typeof(bool),
       typeof(LinearSliderBar),
       new PropertyMetadata(new PropertyChangedCallback(OnEditingChanged)));

        /// <summary>
        /// These three default to 0, while the view model starts with an increase of 10, a maximum
        /// of 100 and a minimum of 0. Their callbacks run only on a change, so if MaximumValue is
        /// never set, it reads 0 here while the model still holds 100.
        /// </summary>
        public static readonly DependencyProperty IncreaseValueProperty = DependencyProperty.Register(
       "IncreaseValue",
       typeof(double),
       typeof(LinearSliderBar),
       new PropertyMetadata(new PropertyChangedCallback(OnIncreaseChanged)));

        public static readonly DependencyProperty MaximumValueProperty = DependencyProperty.Register(
      "MaximumValue",
      typeof(double),
      typeof(LinearSliderBar),
      new PropertyMetadata(new PropertyChangedCallback(OnMaximumChanged)));


        public static readonly DependencyProperty MinimumValueProperty = DependencyProperty.Register(
        "MinimumValue",
        typeof(double),
        typeof(LinearSliderBar),
        new PropertyMetadata(new PropertyChangedCallback(OnMinimumChanged)));

        public bool ProgressIsEditing
        {
            get { return (bool)GetValue(ProgressIsEditingProperty); }
            set { SetValue(ProgressIsEditingProperty, value); }
        }

        public ICommand ProgressCommand
        {
            get { return (ICommand)GetValue(ProgressCommandProperty); }
            set { SetValue(ProgressCommandProperty, value); }
        }

        public double ProgressValue
        {
            get { return (double)GetValue(ProgressValueProperty); }
            // Bindings and styles call SetValue directly and skip this setter; OnValueChanged
            // sends such changes back through it, so the model is updated in both cases.
            set
            {
                SetValue(ProgressValueProperty, value);
                model.ProgressValue = value;
            }
        }
        public double IncreaseValue
        {
            get { return (double)GetValue(IncreaseValueProperty); }
            set { SetValue(IncreaseValueProperty, value); }
        }
        public double MaximumValue
        {
            get { return (double)GetValue(MaximumValueProperty); }
            set { SetValue(MaximumValueProperty, value); }
        }

        public double MinimumValue
        {
            get { return (double)GetValue(MinimumValueProperty); }
            set { SetValue(MinimumValueProperty, value); }
        }

        private static void OnMinimumChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            LinearSliderBarViewModel viewModel = ((LinearSliderBar)obj).model;

            if (viewModel != null)
            {
                viewModel.MinimumValue = (double)e.NewValue;
            }
        }

        private static void OnMaximumChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            LinearSliderBarViewModel viewModel = ((LinearSliderBar)obj).model;
            if (viewModel != null)
            {
                viewModel.MaximumValue = (double)e.NewValue;
            }
        }

        private static void OnIncreaseChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            LinearSliderBarViewModel viewModel = ((LinearSliderBar)obj).model;
            if (viewModel != null)
            {
                viewModel.IncreaseValue = (double)e.NewValue;
            }

        }

        private static void OnEditingChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            LinearSliderBarViewModel viewModel = ((LinearSliderBar)obj).model;
            if (viewModel != null)
            {
                viewModel.ProgressIsEditing = (bool)e.NewValue;
            }
        }


        private static void OnValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            LinearSliderBar linearSliderBar = (LinearSliderBar)obj;
            if (linearSliderBar.model != null)
            {
                // Uses the CLR setter to update the model. Its SetValue call stores the value
                // already held, which raises no further change, so this callback does not recurse.
                linearSliderBar.ProgressValue = (double)e.NewValue;
            }
        }
    }
}
