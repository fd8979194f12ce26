/*
 * Turns a SharePoint client list item into an array of field name and text value pairs once, at
 * construction. Values is therefore a snapshot that later changes to the client item do not reach.
 */
using System.Linq;
using MSSPClient = Microsoft.SharePoint.Client;

namespace ElbeRix.Flow.Connector.SharePoint.Model
{
    /// <summary>
    /// A ListItem.
    /// </summary>
    public class ListItem
    {
        private readonly MSSPClient.ListItem listItem;

        internal ListItem(MSSPClient.ListItem listItem)
        {
            this.listItem = listItem;
            // Each value becomes its ToString text, and a null value becomes an empty string. As a
            // result, a null field and an empty one look the same.
            this.Values = listItem.FieldValues.Select(kvp => new FieldValue
            {
                StaticName = kvp.Key,
                Value = kvp.Value?.ToString() ?? string.Empty
            }).ToArray();
        }

        /// <summary>
        /// Array of Field Values.
        /// </summary>
        public FieldValue[] Values { get; }
    }
}
