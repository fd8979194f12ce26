/*
 * Settings of one board column. Its Code keys the column's translated Text, and
 * KanbanPluginPackage replaces it when portlet object ids are renewed.
 */
using System;

namespace ElbeRix.Portal.PortletPlugin.Kanban.Configuration
{
    public class ColumnConfiguration
    {
        public string StatusValue { get; set; }

        public string Text { get; set; }

        public Guid Code { get; set; }

        public string Color { get; set; }

        public int MaxCount { get; set; }

        public bool NoMaxCountLimit { get; set; }

        public bool Visible { get; set; }

        public int OrderId { get; set; }

        public int Position { get; set; }
    }
}
