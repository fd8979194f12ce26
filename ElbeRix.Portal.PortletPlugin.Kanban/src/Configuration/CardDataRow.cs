/*
 * One card row: a Guid Code that keys its translation, a label and a text.
 */
using System;

namespace ElbeRix.Portal.PortletPlugin.Kanban.Configuration
{
    public class CardDataRow
    {
        public Guid Code { get; set; }

        public string Label { get; set; }

        public string Text { get; set; }
    }
}
