/*
 * Maps an int binding value to true when it is above zero and false otherwise; non-int values pass
 * through unchanged.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace JobseekerApp.Converters
{
    public class IntToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

            if (value is int)
            {
                if ((int)value > 0) return true;
                return false;
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns the negation of a bool; any other value makes the cast throw.
            return !(bool)value;
        }
    }
}
