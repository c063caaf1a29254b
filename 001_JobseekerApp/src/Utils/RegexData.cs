using System.Text.RegularExpressions;

namespace JobseekerApp.Utils
{
    public static class RegexData
    {
        /// <summary>
        /// Loose shape check: one or two letters, one or two digits, optional spaces. "SW1A 1AA"
        /// and "M1 1AE" both match.
        /// </summary>
        private const string POSTCODE_STRING = "^[a-zA-Z]{1,2}\\d{1,2}\\w{0,2}\\s*\\w{0,3}$";

        public static readonly Regex Postcode = new Regex(POSTCODE_STRING);

        /// <summary>
        /// A place name: letters of any alphabet with spaces, dots, apostrophes and hyphens, and no
        /// digits. "King's Lynn" and "Stratford-upon-Avon" both match.
        /// </summary>
        private const string TOWN_STRING = "^\\p{L}[\\p{L} .'-]*$";

        public static readonly Regex Town = new Regex(TOWN_STRING);

        /// <summary>
        /// Loose shape check: an optional + or bracket, then 10 to 15 digits that may be split by
        /// spaces, hyphens or brackets. "07700 900123" and "+44 (0)20 7946 0018" both match.
        /// </summary>
        private const string PHONE_NUMBER_STRING = "^\\+?\\(?(\\d[\\s()-]*){10,15}$";

        public static readonly Regex PhoneNumber = new Regex(PHONE_NUMBER_STRING);
    }
}
