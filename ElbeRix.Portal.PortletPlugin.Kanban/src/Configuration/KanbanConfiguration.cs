/*
 * Root of a Kanban portlet's configuration, serialized to and from JSON by KanbanPluginPackage and
 * the migrations. It groups the data source, flows, card layout, columns, colour rules and icons.
 */
using System.Collections.Generic;
using ElbeRix.Portal.Interfaces.Configuration;

namespace ElbeRix.Portal.PortletPlugin.Kanban.Configuration
{
    public class KanbanConfiguration : PluginConfigurationBase
    {
        /// <summary>
        /// Every section is created here, so a new configuration, such as the one
        /// GetEmptyConfigurationObject serializes, has no null sections.
        /// </summary>
        public KanbanConfiguration()
        {
            TasksDatasource = new TasksDatasource();
            FlowConfiguration = new FlowConfiguration();
            CardConfiguration = new CardConfiguration();
            ColumnsConfigurations = new List<ColumnConfiguration>();
            ColorRulesConfiguration = new ColorRulesConfiguration();
            IconsConfiguration = new IconsConfiguration();
        }

        public TasksDatasource TasksDatasource { get; set; }

        public FlowConfiguration FlowConfiguration { get; set; }

        public CardConfiguration CardConfiguration { get; set; }

        public List<ColumnConfiguration> ColumnsConfigurations { get; set; }


        public ColorRulesConfiguration ColorRulesConfiguration { get; set; }

        public IconsConfiguration IconsConfiguration { get; set; }
    }
}
