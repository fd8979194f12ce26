/*
 * Filters a list's items in memory for a CamlQuery: by folder and Scope, then by the Where tree,
 * then by the OrderBy keys and RowLimit.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.SharePoint.Client
{
    /// <summary>
    /// Runs a CAML view on a list: Where with And/Or, Eq, Neq, Gt, Geq, Lt, Leq, Contains,
    /// BeginsWith, IsNull, IsNotNull, In (FieldRef LookupId='TRUE' compares lookup ids, &lt;UserID /&gt;
    /// is the current user), OrderBy, RowLimit and the Scope of the view.
    /// </summary>
    internal static class Caml
    {
        public static ListItemCollection Query(List list, CamlQuery query)
        {
            var view = XElement.Parse(string.IsNullOrWhiteSpace(query.ViewXml) ? "<View/>" : query.ViewXml);
            var scope = (string)view.Attribute("Scope") ?? "";
            var folder = string.IsNullOrEmpty(query.FolderServerRelativeUrl) ? list.RootFolder : list.ParentWeb.GetFolderByServerRelativeUrl(query.FolderServerRelativeUrl);
            // Scope FilesOnly takes the non-recursive branch and still yields folders, where
            // SharePoint returns only files.
            IEnumerable<ListItem> items = list.Items.Where(i => scope.StartsWith("Recursive", StringComparison.OrdinalIgnoreCase)
                ? IsWithin(i.InFolder, folder)
                : i.InFolder == folder);
            if (scope.Equals("Recursive", StringComparison.OrdinalIgnoreCase))
            {
                items = items.Where(i => i.FileSystemObjectType != FileSystemObjectType.Folder);
            }
            var where = view.Element("Query")?.Element("Where")?.Elements().FirstOrDefault();
            if (where != null)
            {
                var userId = list.ParentWeb.CurrentUser.Id;
                items = items.Where(i => Matches(where, i, userId));
            }
            foreach (var order in (view.Element("Query")?.Element("OrderBy")?.Elements("FieldRef") ?? Enumerable.Empty<XElement>()).Reverse())
            {
                var name = (string)order.Attribute("Name");
                var ascending = !"FALSE".Equals((string)order.Attribute("Ascending"), StringComparison.OrdinalIgnoreCase);
                items = ascending ? items.OrderBy(i => i[name], Comparer<object>.Create(Compare)) : items.OrderByDescending(i => i[name], Comparer<object>.Create(Compare));
            }
            // Paged is ignored: only the first rowLimit items come back, with no position for
            // fetching later pages.
            if (int.TryParse(view.Element("RowLimit")?.Value, out var rowLimit))
            {
                items = items.Take(rowLimit);
            }
            return new ListItemCollection(items.ToList());
        }

        private static bool IsWithin(Folder folder, Folder root) => folder == root || (folder.ParentFolder != null && IsWithin(folder.ParentFolder, root));

        private static bool Matches(XElement condition, ListItem item, int userId)
        {
            switch (condition.Name.LocalName)
            {
                case "And":
                    return condition.Elements().All(c => Matches(c, item, userId));
                case "Or":
                    return condition.Elements().Any(c => Matches(c, item, userId));
            }
            var fieldRef = condition.Element("FieldRef");
            var byId = "TRUE".Equals((string)fieldRef?.Attribute("LookupId"), StringComparison.OrdinalIgnoreCase);
            var actual = Values(item[(string)fieldRef?.Attribute("Name")], byId);
            var expected = condition.Element("Value") ?? condition.Element("Values")?.Element("Value");
            var values = (condition.Element("Values")?.Elements("Value") ?? new[] { expected }.Where(v => v != null))
                .SelectMany(v => v.Element("UserID") != null ? new object[] { userId } : new object[] { v.Value }).ToList();
            var value = values.FirstOrDefault();
            switch (condition.Name.LocalName)
            {
                case "IsNull": return actual.Count == 0;
                case "IsNotNull": return actual.Count > 0;
                case "Eq": return actual.Any(a => Compare(a, value) == 0);
                case "Neq": return actual.All(a => Compare(a, value) != 0);
                case "Gt": return actual.Any(a => Compare(a, value) > 0);
                case "Geq": return actual.Any(a => Compare(a, value) >= 0);
                case "Lt": return actual.Any(a => Compare(a, value) < 0);
                case "Leq": return actual.Any(a => Compare(a, value) <= 0);
                case "Contains": return actual.Any(a => ListItem.Text(a).IndexOf(Convert.ToString(value, CultureInfo.InvariantCulture), StringComparison.OrdinalIgnoreCase) >= 0);
                case "BeginsWith": return actual.Any(a => ListItem.Text(a).StartsWith(Convert.ToString(value, CultureInfo.InvariantCulture), StringComparison.OrdinalIgnoreCase));
                case "In": return actual.Any(a => values.Any(v => Compare(a, v) == 0));
                default: throw new ServerException($"Cannot complete this action. Unknown CAML element {condition.Name.LocalName}.", -2130575340, "Microsoft.SharePoint.SPException");
            }
        }

        private static List<object> Values(object value, bool byId)
        {
            switch (value)
            {
                case null: return new List<object>();
                case FieldLookupValue lookup: return new List<object> { byId ? lookup.LookupId : lookup.LookupValue };
                case FieldLookupValue[] lookups: return lookups.Select(l => byId ? (object)l.LookupId : l.LookupValue).ToList();
                case string text when text.Length == 0: return new List<object>();
                default: return new List<object> { value };
            }
        }

        /// <summary>
        /// The Type attribute of Value is ignored, and texts that both parse as numbers compare as
        /// numbers, so "10" follows "9", unlike SharePoint's Text comparison.
        /// </summary>
        private static int Compare(object a, object b)
        {
            if (a == null || b == null)
            {
                return a == null ? (b == null ? 0 : -1) : 1;
            }
            var x = ListItem.Text(a);
            var y = ListItem.Text(b);
            if (a is DateTime date && DateTime.TryParse(y, CultureInfo.InvariantCulture, DateTimeStyles.None, out var other))
            {
                return date.CompareTo(other);
            }
            if (double.TryParse(x, NumberStyles.Float, CultureInfo.InvariantCulture, out var m) && double.TryParse(y, NumberStyles.Float, CultureInfo.InvariantCulture, out var n))
            {
                return m.CompareTo(n);
            }
            if (a is bool flag)
            {
                return flag == (y == "1" || y.Equals("true", StringComparison.OrdinalIgnoreCase)) ? 0 : 1;
            }
            return string.Compare(x, y, StringComparison.OrdinalIgnoreCase);
        }
    }
}
