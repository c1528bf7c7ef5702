/*
 * A XAML converter that multiplies a bound number by a numeric converter parameter and returns the
 * product as a string. The markup extension hands every usage one shared instance.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace ZentaTia.Control
{
    [ValueConversion(typeof(string), typeof(string))]
    public class RatioConverter : MarkupExtension, IValueConverter
    {
        #region Private Members

        private static RatioConverter _instance;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The parameter is parsed with invariant culture and the value with the current
            // culture. For example, value 200 with parameter "0.5" gives "100".
            return (System.Convert.ToDouble(value) * System.Convert.ToDouble(parameter, CultureInfo.InvariantCulture)).ToString("G0", CultureInfo.InvariantCulture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region MarkupExtension

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Created lazily on first use and then reused by every markup use.
            return _instance ?? (_instance = new RatioConverter());
        }
        
        #endregion
    }
}
