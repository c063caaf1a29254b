// Stands in for Android.Text.Html.FromHtml: turns HTML into its text as Android shows it (runs of white space
// become one space, <br> a line break, the end of a paragraph, div or heading a blank line, tags are dropped and
// entities decoded).
using System.Net;
using System.Text.RegularExpressions;

namespace Android.Text
{
    public interface ISpanned
    {
    }

    public static class Html
    {
        public static ISpanned FromHtml(string source)
        {
            var text = Regex.Replace(source, @"\s+", " ");
            text = Regex.Replace(text, @"<br\s*/?>", "\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"</(p|div|h[1-6])\s*>", "\n\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<[^>]*>", string.Empty);
            return new Spanned(WebUtility.HtmlDecode(text));
        }

        class Spanned : Java.Lang.Object, ISpanned
        {
            readonly string _text;

            public Spanned(string text)
            {
                _text = text;
            }

            public override string ToString() => _text;
        }
    }
}
