/*
 * Data holder pairing a Guid code with a display name and flow name.
 */
using System;

namespace ElbeRix.Portal.PortletPlugin.DataVisualizer.Translations
{
    public class FlowConfiguration
    {
        public Guid Code { get; set; }
        public string DisplayName { get; set; }
        public string FlowName { get; set; }
    }
}
