/*
 * Binding converter that negates a bool in both directions. Convert passes any non-bool value
 * through unchanged.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace JobseekerApp.Converters
{
    public class InvertBoolenConverter : IValueConverter
    {
        public InvertBoolenConverter()
        {
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool)
            {
                return !(bool)value;
            }

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unlike Convert, this expects a bool: the unboxing cast throws on null or on any
            // other type.
            return !((bool)value);
        }
    }
}
