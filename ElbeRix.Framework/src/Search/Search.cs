using System;
using System.Collections.Generic;

namespace ElbeRix.Framework.Search
{
    /// <summary>
    /// What to look for in a workflow: a term, and which kinds of hits count (variable assignments,
    /// variable usages, any other text).
    /// </summary>
    public class SearchCondition
    {
        public SearchCondition(string searchTerm, bool assignments, bool usage, bool other)
        {
            SearchTerm = searchTerm;
            Assignments = assignments;
            Usage = usage;
            Other = other;
        }

        public string SearchTerm { get; }
        public bool Assignments { get; }
        public bool Usage { get; }
        public bool Other { get; }
    }

    /// <summary>
    /// A hit: the snippet of text around the match.
    /// </summary>
    public class SearchMatch
    {
        public SearchMatch(string textMatch)
        {
            TextMatch = textMatch;
        }

        public string TextMatch { get; }

        public override string ToString() => TextMatch;
    }

    /// <summary>
    /// Case-insensitive text search in workflow texts.
    /// </summary>
    public static class WorkflowSearch
    {
        private const int SnippetMargin = 15;

        public static bool TryMatchString(string text, SearchCondition searchCondition, out SearchMatch searchMatch)
            => TryMatchString(text, searchCondition, false, false, out searchMatch);

        /// <param name="symbolName">The text names a variable that is assigned (counts as an assignment).</param>
        public static bool TryMatchString(string text, SearchCondition searchCondition, bool symbolName, out SearchMatch searchMatch)
            => TryMatchString(text, searchCondition, symbolName, false, out searchMatch);

        /// <summary>With <paramref name="matchVariableNameStart"/> only a variable name that starts with the term is a hit (a usage).</summary>
        public static bool TryMatchString(string text, SearchCondition searchCondition, out SearchMatch matchingText, bool matchVariableNameStart)
        {
            matchingText = null;
            if (!matchVariableNameStart)
                return TryMatchString(text, searchCondition, false, true, out matchingText);
            if (text == null || string.IsNullOrEmpty(searchCondition?.SearchTerm) || !searchCondition.Usage
                || !text.StartsWith(searchCondition.SearchTerm, StringComparison.OrdinalIgnoreCase))
                return false;
            matchingText = new SearchMatch(text);
            return true;
        }

        /// <summary>With <paramref name="treatMeAsRegex"/> (and not literally) the term is a regular expression matched against the text.</summary>
        public static bool TryMatchString(string text, SearchCondition searchCondition, bool matchLiterally, bool treatMeAsRegex, out SearchMatch matchingText, bool ignoreCase = true)
        {
            matchingText = null;
            if (matchLiterally || !treatMeAsRegex)
                return TryMatchString(text, searchCondition, false, false, out matchingText);
            if (text == null || string.IsNullOrEmpty(searchCondition?.SearchTerm) || !searchCondition.Other)
                return false;
            System.Text.RegularExpressions.Match match;
            try
            {
                match = System.Text.RegularExpressions.Regex.Match(text, searchCondition.SearchTerm, ignoreCase ? System.Text.RegularExpressions.RegexOptions.IgnoreCase : System.Text.RegularExpressions.RegexOptions.None);
            }
            catch (ArgumentException)
            {
                return false;
            }
            if (!match.Success)
                return false;
            matchingText = new SearchMatch(Snippet(text, match.Index, match.Length));
            return true;
        }

        /// <summary>
        /// A hit counts when the text is a variable assignment and assignments are searched, a variable
        /// usage and usages are searched, or neither and other text is searched.
        /// </summary>
        public static bool TryMatchString(string text, SearchCondition searchCondition, bool assignment, bool usage, out SearchMatch searchMatch)
        {
            searchMatch = null;
            if (!Counts(searchCondition, assignment, usage) || !TryFind(text, searchCondition, out var position))
                return false;
            searchMatch = new SearchMatch(Snippet(text, position, searchCondition.SearchTerm.Length));
            return true;
        }

        /// <summary>
        /// Searches each text. A hit inside a word that starts with the variable prefix (words are split by
        /// the separator) is a variable usage, any other hit is other text, unless the caller says the texts are
        /// assignments or usages as a whole.
        /// </summary>
        public static bool TryMatchStrings(IEnumerable<string> texts, SearchCondition searchCondition, bool assignment, bool usage,
            string variablePrefix, string separator, out SearchMatch searchMatch)
        {
            searchMatch = null;
            if (texts == null)
                return false;
            foreach (var text in texts)
            {
                if (!TryFind(text, searchCondition, out var position))
                    continue;
                var start = position == 0 ? 0 : text.LastIndexOf(separator, position - 1, StringComparison.Ordinal) + 1;
                var isVariable = text.Substring(start).StartsWith(variablePrefix, StringComparison.Ordinal);
                if (Counts(searchCondition, assignment, usage || isVariable) || (!isVariable && searchCondition.Other))
                {
                    searchMatch = new SearchMatch(Snippet(text, position, searchCondition.SearchTerm.Length));
                    return true;
                }
            }
            return false;
        }

        private static bool Counts(SearchCondition condition, bool assignment, bool usage)
        {
            if (condition == null)
                return false;
            if (assignment)
                return condition.Assignments;
            if (usage)
                return condition.Usage;
            return condition.Other;
        }

        private static bool TryFind(string text, SearchCondition condition, out int position)
        {
            position = -1;
            if (string.IsNullOrEmpty(text) || condition == null || string.IsNullOrEmpty(condition.SearchTerm))
                return false;
            position = text.IndexOf(condition.SearchTerm, StringComparison.CurrentCultureIgnoreCase);
            return position >= 0;
        }

        /// <summary>
        /// Up to 15 characters on each side of the match on one line, with "..." where the text was cut.
        /// </summary>
        private static string Snippet(string text, int position, int length)
        {
            var from = Math.Max(0, position - SnippetMargin);
            var to = Math.Min(text.Length, position + length + SnippetMargin);
            var snippet = text.Substring(from, to - from).Replace('\r', ' ').Replace('\n', ' ');
            return (from > 0 ? "..." : "") + snippet + (to < text.Length ? "..." : "");
        }
    }
}
