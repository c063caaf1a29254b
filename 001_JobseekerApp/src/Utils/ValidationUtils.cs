/*
 * Checks user input before it is sent on: one method tests email addresses against a
 * case-insensitive pattern, and the other accepts a CV file name only when its extension matches
 * one of the allowed document types.
 */
using System.IO;
using System.Text.RegularExpressions;
using static JobseekerApp.Model.Enums.Utils;

namespace JobseekerApp.Utils
{
    public class ValidationUtils
    {
        public ValidationUtils()
        {

        }

        public static bool IsValidEmail(string email)
        {
            // The local part is either a quoted string or unquoted characters without a leading,
            // trailing or doubled dot. The domain must start and end with a letter or digit, and
            // its last dot must be followed by letters only.
            var strRegex = @"^(?!\.)(""([^""\r\\]|\\[""\r\\])*""|([-a-z0-9!#$%&'*+/=?^_`{|}~]|(?<!\.)\.)*)(?<!\.)@[a-z0-9][\w\.-]*[a-z0-9]\.[a-z][a-z\.]*[a-z]$";
            var re = new Regex(strRegex, RegexOptions.IgnoreCase);
            return re.IsMatch(email);
        }

        public static bool IsValidCVFile(string fileName)
        {
            if (string.IsNullOrEmpty(fileName)) return false;

            var extension = Path.GetExtension(fileName);
            // Path.GetExtension returns an empty string for names with no extension or a trailing
            // dot, so "cv." is rejected here.
            if (extension == string.Empty || !extension.Contains(".")) return false;
            extension = extension.ToLower();
            // remove the dot from the extension
            extension = extension.Remove(0, 1);
            // The compared names come from the MimeTypes enum member names, so "CV.PDF" becomes
            // "pdf" and passes, while "cv.odt" fails.
            return extension != string.Empty && (extension == MimeTypes.txt.ToString()
                   || extension == MimeTypes.pdf.ToString()
                   || extension == MimeTypes.doc.ToString()
                   || extension == MimeTypes.docx.ToString()
                   || extension == MimeTypes.rtf.ToString());
        }
    }
}
