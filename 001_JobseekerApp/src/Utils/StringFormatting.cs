/*
 * Builds display text for the app: date ranges that fall back to "Present" when a date is missing,
 * salary strings with an annual or hourly suffix, and word-aligned truncation of long text. The
 * two date-format methods supply the pattern strings that FormatDate expects, and the string
 * overload of FormatSalary parses its input and then hands off to the decimal overload.
 */
using System;
using JobseekerApp.Data;
using static JobseekerApp.Model.Enums.Criteria;

namespace JobseekerApp.Utils
{
    public static class StringFormatting
    {
        /// <summary>
        /// A missing start or one equal to DateTime.MinValue counts as absent, and so does the end.
        /// Both absent gives "Present", only the end gives the formatted end alone, and a present
        /// start gives "start - end", with "Present" used for an absent end.
        /// </summary>
        public static string FormatDate(DateTime? start, DateTime? end, string dateFormat)
        {
            if (!start.HasValue || start.Value == DateTime.MinValue)
            {
                if (!end.HasValue || end.Value == DateTime.MinValue)
                {
                    return "Present";
                }
                return end.Value.ToString(dateFormat);
            }
            return start.Value.ToString(dateFormat) + " - " + (!end.HasValue || end.Value == DateTime.MinValue
                       ? "Present"
                       : end.Value.ToString(dateFormat));
        }

        public static string MonthYearDateFormat()
        {
            return "MMM yyyy";
        }

        public static string YearDateFormat()
        {
            return "yyyy";
        }

        internal static string FormatSalary(string salary, SalaryType salaryType, bool includePoundSign = true)
        {
            decimal val;
            // Text that will not parse as a decimal yields an empty string rather than an error.
            if (decimal.TryParse(salary, out val))
            {
                return FormatSalary(val, salaryType, includePoundSign);
            }
            return string.Empty;
        }

        internal static string FormatSalary(decimal salary, SalaryType salaryType, bool includePoundSign = true)
        {
            // PerAnnum shows whole units with group separators, so 25000 becomes "£25,000 per
            // annum". Every other salary type is treated as hourly with two decimals, so 9.5
            // becomes "£9.50 per hour".
            return string.Format("{0}{1} per {2}", includePoundSign ? "£" : string.Empty,
              salaryType == SalaryType.PerAnnum ? salary.ToString("##,##0") : salary.ToString("##,##0.00"),
              salaryType == SalaryType.PerAnnum ? "annum" : "hour");
        }

        public static string TruncateLengthFullWord(this string s, int maxLength, bool withTrailingDots)
        {
            if (s.Length <= maxLength) return s;

            // The search for a break character starts one past maxLength. For "Hello world again"
            // with maxLength 7, the search runs over "rld again" and finds a space at index 3, so
            // nextSpace is 4 and the cut gives "Hello world".
            int nextSpace = s.Substring(maxLength + 1).IndexOfAny(new[] { ' ', '.', ',', ';' }) + 1;
            // With no space, period, comma or semicolon after the cut point, the whole string is
            // returned untouched.
            if (nextSpace == 0) return s;
            if (withTrailingDots)
            {
                return string.Format("{0}...", s.Substring(0, maxLength + nextSpace));
            }
            return s.Substring(0, maxLength + nextSpace);
        }
    }
}
