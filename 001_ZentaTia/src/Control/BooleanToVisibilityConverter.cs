/*
 * Maps a boolean to Visible or Hidden for WPF bindings, treating null as false. A converter
 * parameter of "True" inverts the mapping, and converting back is not supported.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace ZentaTia.Control
{
    public class BooleanToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            // Null counts as false.
            if (value == null)
                value = false;

            // The parameter must parse as true or false, in any letter case, or bool.Parse throws.
            // A value that is not a bool makes the cast below throw.
            bool inverts = (parameter != null) && bool.Parse(parameter.ToString());
            // XOR flips the result when inverting. For example, true with parameter "True" gives
            // Hidden, and false with it gives Visible.
            if ((bool)value ^ inverts)
                return Visibility.Visible;
            else
                return Visibility.Hidden;
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }


}
