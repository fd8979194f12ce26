/*
 * Data holder linking a Guid code and display name to a database column.
 */
using System;

namespace ElbeRix.Portal.PortletPlugin.DataVisualizer.Translations
{
    public class Mapper
    {
        public Guid Code { get; set; }
        public string DisplayName { get; set; }
        public string DatabaseColumn { get; set; }
    }
}
