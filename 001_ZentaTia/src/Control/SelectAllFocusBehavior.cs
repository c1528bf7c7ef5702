/*
 * An attached property that, when set to true, makes a text box or password box select all of its
 * content on focus. A first mouse click is swallowed and only moves focus, so the caret does not
 * clear the selection; later clicks, made while focus is inside, pass through normally.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace ZentaTia.Control
{
    /// <summary>
    /// SelectAllつきの有効無効を切り替えるAttachedProperty
    /// </summary>
    public class SelectAllFocusBehavior
    {
        /// <summary>
        /// Defaults to false. OnEnableChanged runs only when the value actually changes, so
        /// handlers are never attached twice.
        /// </summary>
        public static readonly DependencyProperty EnableProperty =
            DependencyProperty.RegisterAttached("Enable", typeof(bool), typeof(SelectAllFocusBehavior),
                new FrameworkPropertyMetadata(false, OnEnableChanged));

        /// <summary>
        /// Enableプロパティ値取得メソッド
        /// </summary>
        /// <param name="frameworkElement"></param>
        /// <returns></returns>
        public static bool GetEnable(FrameworkElement frameworkElement)
        {
            return (bool)frameworkElement.GetValue(EnableProperty);
        }

        /// <summary>
        /// Enableプロパティ値設定メソッド
        /// </summary>
        /// <param name="frameworkElement"></param>
        /// <param name="value"></param>
        public static void SetEnable(FrameworkElement frameworkElement, bool value)
        {
            frameworkElement.SetValue(EnableProperty, value);
        }

        #region private method

        private static void OnEnableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = d as FrameworkElement;

            if (element == null)
                return;

            // Ignores any value that is not a bool.
            if (!(e.NewValue is bool))
                return;

            if ((bool)e.NewValue)
            {
                element.GotFocus += SelectAll;
                element.PreviewMouseDown += IgnoreMouseButton;
            }
            else
            {
                element.GotFocus -= SelectAll;
                element.PreviewMouseDown -= IgnoreMouseButton;
            }
        }

        #region Event Handler

        private static void SelectAll(object sender, RoutedEventArgs e)
        {
            // GotFocus bubbles, so OriginalSource is the control that actually took focus. When
            // the property is set on a container, any descendant TextBox or PasswordBox is
            // selected too.
            var element = e.OriginalSource as FrameworkElement;

            if (element is TextBox)
            {
                ((TextBoxBase)element).SelectAll();
                return;
            }

            if (element is PasswordBox)
            {
                ((PasswordBox)element).SelectAll();
            }
        }

        private static void IgnoreMouseButton(object sender, MouseButtonEventArgs e)
        {
            var element = sender as FrameworkElement;

            // Once focus is inside, clicks pass through untouched so the user can place the caret.
            if (element == null || element.IsKeyboardFocusWithin)
                return;

            // Marking the event handled stops the click from positioning the caret. Focus() then
            // raises GotFocus, which selects all.
            e.Handled = true;
            element.Focus();
        }
        #endregion Event Handler
        #endregion
    }
}
