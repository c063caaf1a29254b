/*
 * Converts to true only when the ListView passed as the converter parameter holds more than one
 * item; the bound value itself is ignored.
 */
namespace JobseekerApp.Converters
{
    using System;
    using System.Globalization;
    using System.Linq;

    using Xamarin.Forms;

    /// <summary>
    /// Count converter.
    /// </summary>
    public class CountConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // With no ListView, or with a null ItemsSource, the result is false.
            if (parameter == null) return false;
            var itemsSource = ((ListView)parameter).ItemsSource;
            if (itemsSource == null) return false;
            // For example, two items give true, while one or none give false.
            var count = itemsSource.Cast<object>().ToList().Count;
            return count > 1;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
