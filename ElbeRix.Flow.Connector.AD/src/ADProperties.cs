using System.DirectoryServices;

namespace ElbeRix.Flow.Connector.AD
{
    /// <summary>
    /// Reads and writes single-valued string attributes of a directory entry.
    /// </summary>
    internal static class ADProperties
    {
        /// <summary>
        /// The first value as text, or an empty string when the attribute is not set.
        /// </summary>
        internal static string GetProperty(DirectoryEntry entry, string propertyName)
        {
            if (entry.Properties.Contains(propertyName) && entry.Properties[propertyName].Count > 0)
            {
                return entry.Properties[propertyName][0]?.ToString() ?? string.Empty;
            }
            return string.Empty;
        }

        /// <summary>
        /// null leaves the attribute as it is, an empty string clears it, any other value replaces it;
        /// a change is committed at once.
        /// </summary>
        internal static void SetProperty(DirectoryEntry entry, string propertyName, string propertyValue)
        {
            if (propertyValue == null)
            {
                return;
            }
            if (entry.Properties.Contains(propertyName))
            {
                if (propertyValue == "")
                {
                    entry.Properties[propertyName].Clear();
                }
                else
                {
                    entry.Properties[propertyName].Value = propertyValue;
                }
                entry.CommitChanges();
            }
            else if (propertyValue != "")
            {
                entry.Properties[propertyName].Add(propertyValue);
                entry.CommitChanges();
            }
        }
    }
}
