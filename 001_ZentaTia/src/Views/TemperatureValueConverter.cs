/*
 * Converts a bound temperature from the current profile's unit to the unit chosen in app settings,
 * for display. Convert picks the input value and returns it unchanged when both units match.
 * Otherwise it converts absolute readings with the offset and scales steps by the ratio only.
 * ReturnValue shapes each result for the binding target type that Convert stores first, and
 * ConvertBack leaves every source untouched.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using ZentaTia.Models;
using ZentaTia.ViewModel;
using ZentaTia.Utilities;

namespace ZentaTia.Views
{
    public class TemperatureValueConverter : IMultiValueConverter
    {
        /// <summary>
        /// Set by each Convert call and read by ReturnValue, so ReturnValue relies on Convert
        /// having run first.
        /// </summary>
        private Type _retType;
        /// <summary>
        /// NaN marks no result and becomes Binding.DoNothing, which leaves the target as it is; for
        /// an int target Convert.ToInt32 rounds, e.g. 1.8 becomes 2.
        /// </summary>
        private object ReturnValue(double v)
        {
            if (double.IsNaN(v))
            {
                return Binding.DoNothing;
            }
            if (_retType.Name.ToLower() == "int32")
                return System.Convert.ToInt32(v);
            return v;
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            _retType = targetType;
            if (ViewModel.HomeViewModel.Instance.CURRENTPROFILE == null)
            {
                return ReturnValue(double.NaN);
            }
            // The first binding value must be a boxed double and is used only when no parameter
            // swaps in the step or limit.
            double v = (double)values[0];


            if (parameter?.ToString() == "step")
            {
                v = ViewModel.HomeViewModel.Instance.TemperatureStep;
            }
            else if (parameter?.ToString() == "limit")
            {
                v = ViewModel.HomeViewModel.Instance.TemperatureLimitValue;
            }

            var currentScale = AppSettingsViewModel.Instance.TemperatureUint;
            var profileScale = HomeViewModel.Instance.CURRENTPROFILE.TemperatureScale;
            if (currentScale == profileScale)
            {
                return ReturnValue(v);
            }
            if (currentScale == Temperature_Scale.Celsius)
            {
                if (parameter == null)
                {
                    return ReturnValue(GeneralUtility.transfer_fahrenheit_to_celsius(v));
                }
                else if (parameter.ToString() == "step")
                {
                    // A step is a difference, so the ratio applies without the 32 offset: a 9
                    // degree Fahrenheit step gives 5.
                    return ReturnValue((v * 5.0 / 9.0));
                }
                // The limit comes from TemperatureLimitValue, which is already in the settings
                // unit, so it passes through.
                return ReturnValue(v);
            }
            else if (currentScale == Temperature_Scale.Fahrenheit)
            {
                if (parameter == null)
                {
                    return ReturnValue(GeneralUtility.transfer_celsius_to_fahrenheit(v));
                }
                else if (parameter.ToString() == "step")
                {
                    return ReturnValue(v * 9.0 / 5.0);
                }
                return ReturnValue(v);
            }

            return ReturnValue(double.NaN);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            var r = new object[targetTypes.Length];
            // Three slots are filled, so the multibinding needs at least three sources.
            r[0] = Binding.DoNothing;
            r[1] = Binding.DoNothing;
            r[2] = Binding.DoNothing;
            return r;
        }
    }
}
