/*
 * Loads suggestion text from an embedded resource with one entry per line, then filters such a
 * list by the prefix the user has typed.
 */
using JobseekerApp.Model;
using JobseekerApp.Views.Criteria;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace JobseekerApp.Utils
{
    public static class TextUtils
    {
        public static List<string> LoadJobTitlesSuggestions()
        {
            return LoadTextSuggestions(typeof(JobTitlesView), "JobseekerApp.Data.jobtitlesuggestions");
        }

        private static List<string> LoadTextSuggestions(Type view, string file)
        {
            // The resource name is looked up in the assembly that defines the given view type. A
            // missing resource gives an empty list.
            var assembly = view.GetTypeInfo().Assembly;

            var stream = assembly.GetManifestResourceStream(file);

            if (stream == null)
            {
                return new List<string>();
            }

            var list = string.Empty;

            using (var sr = new StreamReader(stream))
            {
                list = sr.ReadToEnd();
            }

            var result = list.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries).Select(t => t.Trim()).ToList();

            // A single entry after the CRLF split is taken as LF-only text. For example,
            // "Actor\nBaker\n" first yields one trimmed item, so it is split again on \n into
            // Actor and Baker.
            if (result.Count == 1)
            {
                result = list.Split(new[] { "\n" }, StringSplitOptions.RemoveEmptyEntries).Select(t => t.Trim()).ToList();
            }

            return result;
        }

        public static List<string> GetTextSuggestions(SuggestionObject input, List<string> suggestionSource)
        {
            if (input == null || suggestionSource == null)
            {
                return new List<string>();
            }
                
            // EnteredText is never null after the SuggestionObject constructor. Trailing spaces
            // are dropped but leading ones are kept, and empty text matches every entry.
            var text = input.EnteredText.ToLower().TrimEnd();

            // Example: "Acc " becomes "acc" and matches Accountant, unless Accountant appears in
            // IgnoreList in any letter case. Matches are then shortened by TruncateLengthFullWord.
            var suggestions = suggestionSource.Where(s => s.ToLower().StartsWith(text, StringComparison.CurrentCultureIgnoreCase))
                .Where(s => input.IgnoreList.All(i => string.Compare(s, i, StringComparison.CurrentCultureIgnoreCase) != 0))
                .Select(t => t.TruncateLengthFullWord(25, true)).ToList();

            return suggestions;
        }
    }
}
