/*
 * Groups task rows by the value in one column so the portal can show them under group headings.
 * Quotes are stripped from the group code only to find the column, so a code of "\"Status\"" reads
 * the Status cell, while each group's field keeps the quoted text. The first row with a given
 * value creates that group's list, and later rows with the same value are added to it.
 */
using ElbeRix.Flow.Communication.DC.Portal.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Portal.PortletPlugin.FlowApplicationTasks.ModelBuilders
{
    public static class GroupBuilder
    {
        public static List<GroupViewModel> Build(string groupCode, List<HeaderViewModel> header, List<RowViewModel> rows)
        {
            var normalizedGroupCode = groupCode.Replace("\"", "");

            var rawGroups = new Dictionary<string, List<RowViewModel>>();
            foreach (var resultViewModelRow in rows)
            {
                // The key is the cell's ToString text, so values that print the same end up in one
                // group.
                if (rawGroups.ContainsKey(resultViewModelRow[normalizedGroupCode].ToString()))
                {
                    rawGroups[resultViewModelRow[normalizedGroupCode].ToString()].Add(resultViewModelRow);
                }
                else
                {
                    var newRawGroup = new List<RowViewModel> { resultViewModelRow };
                    rawGroups.Add(resultViewModelRow[normalizedGroupCode].ToString(), newRawGroup);
                }
            }
            return rawGroups.Select(group => new GroupViewModel { field = groupCode, value = group.Key, items = group.Value }).ToList();
        }
    }
}
