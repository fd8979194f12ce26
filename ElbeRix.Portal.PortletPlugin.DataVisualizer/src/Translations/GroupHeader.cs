/*
 * Data holder pairing a Guid code with a group name.
 */
using System;

namespace ElbeRix.Portal.PortletPlugin.DataVisualizer.Translations
{
    public class GroupHeader
    {
        public Guid Code { get; set; }
        public string GroupName { get; set; }
    }
}
