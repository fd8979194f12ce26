/*
 * Splits rows into groups by the value each row holds in the column named by the group code. Rows
 * keep their relative order inside a group. For example, rows whose Status values are A, B and A
 * give two groups, A with two rows and B with one.
 */
using ElbeRix.Flow.Communication.DC.Monitoring;
using ElbeRix.Flow.Communication.DC.Portal.Models;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Portal.PortletPlugin.FlowApplicationOverview.ModelBuilders
{
    public static class GroupBuilder
    {
        public static List<GroupViewModel> Build(string groupCode, List<HeaderViewModel> header, List<RowViewModel> rows) 
        {
            // Double quotes are removed only for the column lookup; the returned groups still
            // carry the unmodified groupCode in field.
            var replacedCode = groupCode.Replace("\"", "");
            var groupsValues = new Dictionary<string, List<RowViewModel>>();
            foreach (var row in rows)
            {
                // A missing or null cell value becomes the empty string, so all such rows share a
                // single group.
                var groupValue = row[replacedCode]?.ToString() ?? string.Empty;
                if (groupsValues.ContainsKey(groupValue))
                {
                    groupsValues[groupValue].Add(row);
                    continue;
                }
                var newValue = new List<RowViewModel> { row };
                groupsValues.Add(groupValue, newValue);
            }
            return groupsValues.Select(group=> new GroupViewModel { field = groupCode, value = group.Key, items = group.Value}).ToList();
        }
    }
}
