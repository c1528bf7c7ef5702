using System;
using System.Linq;
using System.Windows.Data;

namespace ZentaTia.Control
{
    public class RGBConverter : IValueConverter
    {
        static string GetNumbers(string input)
        {
            return new string(input.Where(c => char.IsDigit(c)).ToArray());
        }
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }

        /// <summary>
        /// Parses the text only as a test, and valid input goes back unchanged. Non-numeric text
        /// becomes 0, a negative number 0 and text too large for a byte 255. Any other error leaves
        /// the value as it came.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                System.Convert.ToByte((string)value); 
            }
            catch (FormatException ex)
            {
                value = 0;
                return value;
            }
            catch (OverflowException ex)
            {
                Console.WriteLine(ex.Message);
                value = ((string)value).TrimStart().StartsWith("-") ? 0 : 255;
                return value;
            }
            catch (Exception ex)
            {
            }

            return value;
        }
    }
}
