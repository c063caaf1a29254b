/*
 * Maps an int binding value to whether it is above zero, for example 3 to true and 0 to false;
 * ConvertBack returns its input unchanged.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace JobseekerApp.Converters
{
    public class MultiTriggerConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (int)value > 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
