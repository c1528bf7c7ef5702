/*
 * Small static helpers: an enum extension that returns a member's Description attribute text or
 * else its name, a list copy that calls Clone on each item, and conversions between Celsius and
 * Fahrenheit.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace ZentaTia.Utilities
{
    public static class GeneralUtility
    {
        public static string GetEnumDescriptionAttr<T>(this T source)
        {
            DescriptionAttribute[] attributes = (DescriptionAttribute[])source.GetType().GetField(source.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false);
            if (attributes != null && attributes.Length > 0) return attributes[0].Description;
            else return source.ToString();
        }

        public static IList<T> Clone<T>(this IList<T> listToClone) where T : ICloneable
        {
            return listToClone.Select(item => (T)item.Clone()).ToList();
        }

        public static double transfer_celsius_to_fahrenheit(double celsius)
        {
            // e.g. 100 gives 100 * 9 / 5 + 32 = 212.
            return celsius * 9.0 / 5.0 + 32;
        }
        public static double transfer_fahrenheit_to_celsius(double fahrenheit)
        {
            // e.g. 212 gives (212 - 32) * 5 / 9 = 100.
            return (fahrenheit - 32.0) * 5.0 / 9.0;
        }
    }
}
