/*
 * Matches designer texts and scripts against a search condition. A localized string is checked one
 * entry at a time through WorkflowSearch, stopping at the first hit. A script is searched
 * case-insensitively and yields a short snippet around the first hit, which is kept only if the
 * word containing the hit being a variable name (or not) agrees with the condition's Usage (or
 * Other) flag.
 */
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Framework.Search;
using System;
using System.Linq;

namespace ElbeRix.Flow.Designer.Search
{
    public static class DesignerWorkflowSearch
    {
        /// <summary>
        /// Same as the overload below with assignment passed as false.
        /// </summary>
        public static bool TryMatchString(DesignerLocalizedString text, SearchCondition searchCond, out SearchMatch matchString)
        {
            return TryMatchString(text, searchCond, false, out matchString);
        }

        public static bool TryMatchString(DesignerLocalizedString designerLocalizedString, SearchCondition searchCond, bool assignment, out SearchMatch matchString)
        {
            if (designerLocalizedString is null)
            {
                matchString = null;
                return false;
            }

            foreach (var str in designerLocalizedString.Strings)
            {
                // The first entry that matches wins and its match is returned; later entries are
                // not examined.
                if (WorkflowSearch.TryMatchString(str.Text, searchCond, assignment, false, out matchString))
                {
                    return true;
                }
            }

            matchString = null;
            return false;
        }

        public static bool TryMatchScript(string script, SearchCondition searchCond, out SearchMatch searchMatch)
        {
            // Line breaks become spaces so the snippet reads as one line and the word-boundary
            // search below treats them as separators; a null script stays null and fails the check
            // below.
            script = script?.Replace('\r', ' ').Replace('\n', ' ');

            if (!String.IsNullOrEmpty(script) && script.IndexOf(searchCond.SearchTerm, StringComparison.CurrentCultureIgnoreCase) > -1)
            {
                int startPos = script.IndexOf(searchCond.SearchTerm, StringComparison.CurrentCultureIgnoreCase);
                // The snippet keeps up to 15 characters on each side of the hit. For a hit of
                // length 5 at position 40 in a 100-character script, from is 25 and to is 60, and
                // "..." is added at both ends because text was cut on both sides.
                int MaxCharCount = 15;
                var from = Math.Max(0, startPos - MaxCharCount);
                var to = Math.Min(script.Length, startPos + searchCond.SearchTerm.Length + MaxCharCount);
                string resultMatch = script.Substring(from, to - from);

                if (from > 0)
                {
                    resultMatch = "..." + resultMatch;
                }
                if (to < script.Length)
                {
                    resultMatch = resultMatch + "...";
                }

                // The word holding the hit runs from just after the last space before it (or from
                // 0) to the next space after it (or the end). In "x = myVar + 1", searching "Var"
                // gives start 4 and end 9, so the word is "myVar".
                int start = script.Substring(0, startPos).LastIndexOf(' ') + 1;
                int nextSpace = script.Substring(startPos + searchCond.SearchTerm.Length).IndexOf(' ');
                int end = nextSpace < 0 ? script.Length : nextSpace + startPos + searchCond.SearchTerm.Length;
                string variableName = script.Substring(start, end - start);
                bool isVariable = WorkflowVariable.IsValidName(variableName) && !FlowScriptExpression.IsReservedKeyword(variableName);

                // && binds tighter than ||, so a variable hit needs Usage and any other hit needs
                // Other.
                if (isVariable && searchCond.Usage || !isVariable && searchCond.Other)
                {
                    searchMatch = new SearchMatch(resultMatch);
                    return true;
                }
            }

            searchMatch = null;
            return false;
        }
    }
}
