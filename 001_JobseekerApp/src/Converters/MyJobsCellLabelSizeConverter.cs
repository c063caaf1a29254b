/*
 * Produces layout bounds for the job title or company name label of a My Jobs cell from a bool
 * value and a LabelType parameter.
 */
using static JobseekerApp.Model.Enums.MyJobs;
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace JobseekerApp.Converters
{
    /// <summary>
    /// Helps calculate the max width of a 
    /// MyJobsPage.LabelType object depending
    /// on how many buttons are beside it, 
    /// and how much space each button needs
    /// </summary>
    public class MyJobsCellLabelSizeConverter:IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

            if (value is bool && parameter is LabelType)
            {
                LabelType enumType = (LabelType)parameter;
                bool hasButtons = (bool)value;
                // Width is 0.6 when the cell shows buttons and 0.8 otherwise; for example,
                // JobTitle with true yields Rectangle(70, 10, 0.6, 1) and CompanyName with false
                // yields Rectangle(70, 30, 0.8, 1).
                double scaleRelease = 0.6, scaleFinish = 0.8;
                switch (enumType)
                {
                    case LabelType.JobTitle:
                        return new Rectangle(70, 10, hasButtons ? scaleRelease : scaleFinish, 1);

                    case LabelType.CompanyName:
                        return new Rectangle(70, 30, hasButtons ? scaleRelease : scaleFinish, 1);
                    default:
                        // Any other LabelType member is rejected here, and a non-bool value or a
                        // missing or mistyped parameter is rejected below.
                        throw new ArgumentOutOfRangeException();
                }
            }
            else
            {
                throw new ArgumentOutOfRangeException("Converter value needs to be boolean and ConverterParameter needs to be Enums.MyJobs.LabelType");
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
