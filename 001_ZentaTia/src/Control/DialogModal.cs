/*
 * A content control that holds an IsOpen flag, false by default, and paints a black brush at 30%
 * opacity as its Background unless one is set; its template comes from a default style keyed to
 * the DialogModal type.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ZentaTia.Control
{
   public class DialogModal:ContentControl
    {
        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register("IsOpen", typeof(bool), typeof(DialogModal), new PropertyMetadata(false));


        /// <summary>  
        /// 是否开启  
        /// </summary>  
        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        static DialogModal()
        {
            // Points the default style lookup at this type, so a theme style written for
            // DialogModal supplies the template instead of ContentControl's.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(DialogModal), new FrameworkPropertyMetadata(typeof(DialogModal)));

            System.Windows.Controls.Control.BackgroundProperty.OverrideMetadata(typeof(DialogModal), new FrameworkPropertyMetadata(CreateDefaultBackground()));
        }

        /// <summary>
        /// Runs once, from the static constructor, so the single brush it returns is the default
        /// Background of every DialogModal.
        /// </summary>
        private static object CreateDefaultBackground()
        {
            return new SolidColorBrush(Colors.Black)
            {
                Opacity = 0.3
            };
        }
    }
}
