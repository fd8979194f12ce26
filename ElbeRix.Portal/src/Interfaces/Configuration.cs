using System;
using System.Collections.Generic;

// Parts of the portlet configurations (stored as JSON in [Portlet].[Configuration]) that several plug-ins share.
namespace ElbeRix.Portal.Interfaces.Configuration
{
    /// <summary>Base of every plug-in's configuration; view models are built from a row and a configuration.</summary>
    public abstract class PluginConfigurationBase
    {
    }

    /// <summary>A workflow chosen for a portlet action.</summary>
    public class Workflow
    {
        public Guid Id { get; set; }

        public string Name { get; set; }
    }

    /// <summary>A workflow the user starts from the portlet's menu; Code keys its "{Code}-DisplayName" translation.</summary>
    public class CustomWorkflow
    {
        public Guid Code { get; set; }

        public string DisplayName { get; set; }

        public Workflow CustomFlow { get; set; }
    }

    public class ColorRulesConfiguration
    {
    }

    public class IconsConfiguration
    {
    }

    public class IconConfiguration
    {
    }

    public class TooltipConfiguration
    {
        public Guid Code { get; set; }

        public string Tooltip { get; set; }
    }

    public class TooltipFieldConfiguration
    {
    }

    public class ColumnsConfiguration
    {
        public List<ColumnConfiguration> Columns { get; set; } = new List<ColumnConfiguration>();
    }

    /// <summary>A grid column; Code keys its "{Code}-DisplayName" translation.</summary>
    public class ColumnConfiguration
    {
        public Guid Code { get; set; }

        public string ColumnName { get; set; }
    }
}
