using System;
using ElbeRix.Framework.Search;

namespace ElbeRix.Flow.Connector.M3;

/// <summary>
/// The search forms the M3 task calls: by ref, and with an exact match for output field names. C# does not let
/// them stand beside the framework's out forms of the same parameters, so they are the M3 connector's own and
/// hand partial matches on to <see cref="ElbeRix.Framework.Search.WorkflowSearch"/>.
/// </summary>
internal static class WorkflowSearch
{
    public static bool TryMatchString(string text, SearchCondition searchCondition, ref SearchMatch searchMatch)
    {
        return TryMatchString(text, searchCondition, false, true, ref searchMatch);
    }

    public static bool TryMatchString(string text, SearchCondition searchCondition, bool matchExactly, ref SearchMatch searchMatch)
    {
        return TryMatchString(text, searchCondition, matchExactly, true, ref searchMatch);
    }

    /// <summary>
    /// With <paramref name="matchExactly"/> the whole text must be the term (<paramref name="ignoreCase"/> says
    /// how letters compare); otherwise the term may stand anywhere in the text, in any case.
    /// </summary>
    public static bool TryMatchString(string text, SearchCondition searchCondition, bool matchExactly, bool ignoreCase, ref SearchMatch searchMatch)
    {
        if (!matchExactly)
        {
            return global::ElbeRix.Framework.Search.WorkflowSearch.TryMatchString(text, searchCondition, out searchMatch);
        }
        if (searchCondition == null || string.IsNullOrEmpty(searchCondition.SearchTerm) || !searchCondition.Other
            || !string.Equals(text, searchCondition.SearchTerm, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal))
        {
            return false;
        }
        searchMatch = new SearchMatch(text);
        return true;
    }
}
