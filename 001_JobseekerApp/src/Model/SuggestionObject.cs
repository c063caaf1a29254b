/*
 * Input for text suggestions: the typed text plus entries to exclude. Nulls are replaced by empty
 * values so readers need no null checks.
 */
using System.Collections.Generic;

namespace JobseekerApp.Model
{
    public class SuggestionObject
    {
        public SuggestionObject(string enteredText, List<string> ignoreList)
        {
            EnteredText = enteredText ?? string.Empty;
            IgnoreList = ignoreList ?? new List<string>();
        }

        public string EnteredText { get; private set; }

        public List<string> IgnoreList { get; private set; }
    }
}
