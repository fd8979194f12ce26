/*
 * Installs the map plugin and manages the JSON configuration that each map portlet stores. Install
 * writes the plugin row and its commands with raw SQL. The other members load a portlet's
 * configuration through the configuration service and deserialize it into MapConfiguration. They
 * then either read out translatable texts and referenced workflows, or rewrite workflow ids,
 * custom-flow codes and the tooltip code and save the result back. GetAssociatedWorkflows returns
 * workflows keyed by their current id. SetNewWorkflowIds uses that same key to look up the
 * replacement id and name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Portal.Interfaces;
using ElbeRix.Portal.PortletPlugin.Map.Configuration;

namespace ElbeRix.Portal.PortletPlugin.Map
{
    public class MapPluginPackage : IPluginPackage, IInstallable, ITranslatable, IPluginManifest, IChangeable, IConfigurable
    {
        private readonly IPortletConfigurationService portletConfigurationService;
        private readonly IExecuteRawSqlService executeRawSqlService;

        public MapPluginPackage(
            IExecuteRawSqlService executeRawSqlService,
            IPortletConfigurationService portletConfigurationService)
        {
            // Both services are required; a null argument throws at construction rather than on
            // first use.
            this.portletConfigurationService = portletConfigurationService ?? throw new ArgumentNullException(nameof(portletConfigurationService));
            this.executeRawSqlService = executeRawSqlService ?? throw new ArgumentNullException(nameof(executeRawSqlService));
        }

        public IList<IError> Install()
        {
            // The Plugin row must be inserted first, because every Command insert finds its
            // PluginId with a subquery on the code 'Map'.
            this.executeRawSqlService.Execute(@"INSERT INTO  [Plugin] ([Code], [Description], [State], [Type]) VALUES ('Map', 'Map', 0, 0)", false);
            // Four commands get CommandType 0. Then onRowSelected, onRefresh and onFilter are
            // registered again with CommandType 1, while onGenericTreeNodeSelected has only type
            // 0.
            this.executeRawSqlService.Execute(@"INSERT INTO [Command] ([Code], [CommandType], [PluginId]) VALUES ('onRowSelected', 0, (select Id from [Plugin] where [Code] = 'Map' ))", false);
            this.executeRawSqlService.Execute(@"INSERT INTO [Command] ([Code], [CommandType], [PluginId]) VALUES ('onGenericTreeNodeSelected', 0, (select Id from [Plugin] where [Code] = 'Map' ))", false);
            this.executeRawSqlService.Execute(@"INSERT INTO [Command] ([Code], [CommandType], [PluginId]) VALUES ('onRefresh', 0, (select Id from [Plugin] where [Code] = 'Map' ))", false);
            this.executeRawSqlService.Execute(@"INSERT INTO [Command] ([Code], [CommandType], [PluginId]) VALUES ('onFilter', 0, (select Id from [Plugin] where [Code] = 'Map' ))", false);
            this.executeRawSqlService.Execute(@"INSERT INTO [Command] ([Code], [CommandType], [PluginId]) VALUES ('onRowSelected', 1, (select Id from [Plugin] where [Code] = 'Map' ))", false);
            this.executeRawSqlService.Execute(@"INSERT INTO [Command] ([Code], [CommandType], [PluginId]) VALUES ('onRefresh', 1, (select Id from [Plugin] where [Code] = 'Map' ))", false);
            this.executeRawSqlService.Execute(@"INSERT INTO [Command] ([Code], [CommandType], [PluginId]) VALUES ('onFilter', 1, (select Id from [Plugin] where [Code] = 'Map' ))", false);
            // No errors are collected, so the returned list is always empty.
            return new List<IError>();
        }

        /// <summary>
        /// Builds keys of the form "&lt;code&gt;-DisplayName" for each custom flow and
        /// "&lt;code&gt;-Tooltip" for the tooltip, each mapped to its current text. For example, a
        /// custom flow with Code g and DisplayName "Open" gives the entry "g-DisplayName" -&gt;
        /// "Open". Two custom flows with the same Code make Dictionary.Add throw.
        /// </summary>
        public IReadOnlyDictionary<string, string> GetTranslatableObjectsById(int id)
        {
            var mappings = new Dictionary<string, string>();

            var configurationJson = portletConfigurationService.Get(id);
            var configuration = NServiceKit.Text.JsonSerializer.DeserializeFromString<MapConfiguration>(configurationJson);
            // A missing flow section or a null list skips the custom flows instead of throwing.
            if (configuration.FlowConfiguration?.CustomFlows != null)
            {
                foreach (var customFlowMarker in configuration.FlowConfiguration?.CustomFlows)
                {
                    mappings.Add(string.Format("{0}-DisplayName", customFlowMarker.Code), customFlowMarker.DisplayName);
                }
            }

            var tooltip = configuration.TooltipConfiguration;
            // The ?. makes this false when TooltipConfiguration is null, so the tooltip entry is
            // added only when the section exists and has a code.
            if (configuration.TooltipConfiguration?.Code != null)
            {
                mappings.Add(string.Format("{0}-Tooltip", configuration.TooltipConfiguration.Code), configuration.TooltipConfiguration.Tooltip);
            }
            return mappings;
        }

        public string Code => "Map";

        public string Description => "Map";

        /// <summary>
        /// Collects every workflow the map references, keyed by id and tagged with its role:
        /// overlay source, double-click, drop, create-new, or custom. When one id fills several
        /// roles, only the first role checked keeps it, in the order below. For example, a workflow
        /// used for both overlays and double-click is reported as OverlayDataSource.
        /// </summary>
        public IReadOnlyDictionary<Guid, Workflow> GetAssociatedWorkflows(int portletId)
        {
            var mappings = new Dictionary<Guid, Workflow>();

            var configurationJson = portletConfigurationService.Get(portletId);
            var configuration = NServiceKit.Text.JsonSerializer.DeserializeFromString<MapConfiguration>(configurationJson);

            // FlowConfiguration must be non-null here. Each single workflow may be null and is
            // then skipped.
            if (configuration.FlowConfiguration.OverlaysDataSource != null &&
                !mappings.ContainsKey(configuration.FlowConfiguration.OverlaysDataSource.Id))
            {
                mappings.Add(configuration.FlowConfiguration.OverlaysDataSource.Id, new Workflow { Id = configuration.FlowConfiguration.OverlaysDataSource.Id, Name = configuration.FlowConfiguration.OverlaysDataSource.Name, WorkflowType = WorkflowType.OverlayDataSource });
            }

            // Skipping ids already present keeps Dictionary.Add from throwing when two roles share
            // a workflow.
            if (configuration.FlowConfiguration.DoubleClickMarker != null &&
                !mappings.ContainsKey(configuration.FlowConfiguration.DoubleClickMarker.Id))
            {
                mappings.Add(configuration.FlowConfiguration.DoubleClickMarker.Id, new Workflow { Id = configuration.FlowConfiguration.DoubleClickMarker.Id, Name = configuration.FlowConfiguration.DoubleClickMarker.Name, WorkflowType = WorkflowType.DoubleClick });
            }

            if (configuration.FlowConfiguration.DropMarker != null &&
                !mappings.ContainsKey(configuration.FlowConfiguration.DropMarker.Id))
            {
                mappings.Add(configuration.FlowConfiguration.DropMarker.Id, new Workflow { Id = configuration.FlowConfiguration.DropMarker.Id, Name = configuration.FlowConfiguration.DropMarker.Name, WorkflowType = WorkflowType.DropMarker });
            }

            if (configuration.FlowConfiguration.CreateNewMarker != null &&
                !mappings.ContainsKey(configuration.FlowConfiguration.CreateNewMarker.Id))
            {
                mappings.Add(configuration.FlowConfiguration.CreateNewMarker.Id, new Workflow { Id = configuration.FlowConfiguration.CreateNewMarker.Id, Name = configuration.FlowConfiguration.CreateNewMarker.Name, WorkflowType = WorkflowType.CreateNewMarker });
            }

            if (configuration.FlowConfiguration.CustomFlows != null && configuration.FlowConfiguration.CustomFlows.Count > 0)
            {
                foreach (var customWorkflow in configuration.FlowConfiguration.CustomFlows)
                {
                    // Each entry's CustomFlow must be non-null. Its id is skipped if an earlier
                    // role already listed it.
                    if (!mappings.ContainsKey(customWorkflow.CustomFlow.Id))
                    {
                        mappings.Add(customWorkflow.CustomFlow.Id, new Workflow { Id = customWorkflow.CustomFlow.Id, Name = customWorkflow.CustomFlow.Name, WorkflowType = WorkflowType.Custom });
                    }
                }
            }

            return mappings;
        }

        /// <summary>
        /// Looks up each referenced workflow by its current id in mappings. When found, it copies
        /// the new name and id onto it, then serializes and stores the whole configuration. Ids
        /// with no entry are left unchanged, and the configuration is saved even when nothing
        /// changed.
        /// </summary>
        public void SetNewWorkflowIds(int portletId, IReadOnlyDictionary<Guid, Workflow> mappings)
        {
            var configurationJson = portletConfigurationService.Get(portletId);
            var configuration = NServiceKit.Text.JsonSerializer.DeserializeFromString<MapConfiguration>(configurationJson);

            if (configuration.FlowConfiguration.OverlaysDataSource != null &&
                mappings.ContainsKey(configuration.FlowConfiguration.OverlaysDataSource.Id))
            {
                // Name must be set before Id, because the lookup key is the old Id. For example,
                // with A -> {Id B, Name "N"}, Name becomes "N" and then Id becomes B. Swapping the
                // two lines would look up the name under B instead.
                configuration.FlowConfiguration.OverlaysDataSource.Name = mappings[configuration.FlowConfiguration.OverlaysDataSource.Id].Name;
                configuration.FlowConfiguration.OverlaysDataSource.Id = mappings[configuration.FlowConfiguration.OverlaysDataSource.Id].Id;
            }

            if (configuration.FlowConfiguration.DoubleClickMarker != null &&
                mappings.ContainsKey(configuration.FlowConfiguration.DoubleClickMarker.Id))
            {
                configuration.FlowConfiguration.DoubleClickMarker.Name = mappings[configuration.FlowConfiguration.DoubleClickMarker.Id].Name;
                configuration.FlowConfiguration.DoubleClickMarker.Id = mappings[configuration.FlowConfiguration.DoubleClickMarker.Id].Id;
            }

            if (configuration.FlowConfiguration.DropMarker != null &&
                mappings.ContainsKey(configuration.FlowConfiguration.DropMarker.Id))
            {
                configuration.FlowConfiguration.DropMarker.Name = mappings[configuration.FlowConfiguration.DropMarker.Id].Name;
                configuration.FlowConfiguration.DropMarker.Id = mappings[configuration.FlowConfiguration.DropMarker.Id].Id;
            }

            if (configuration.FlowConfiguration.CreateNewMarker != null &&
                mappings.ContainsKey(configuration.FlowConfiguration.CreateNewMarker.Id))
            {
                configuration.FlowConfiguration.CreateNewMarker.Name = mappings[configuration.FlowConfiguration.CreateNewMarker.Id].Name;
                configuration.FlowConfiguration.CreateNewMarker.Id = mappings[configuration.FlowConfiguration.CreateNewMarker.Id].Id;
            }

            if (configuration.FlowConfiguration.CustomFlows != null && configuration.FlowConfiguration.CustomFlows.Count > 0)
            {
                foreach (var customWorkflow in configuration.FlowConfiguration.CustomFlows)
                {
                    if (mappings.ContainsKey(customWorkflow.CustomFlow.Id))
                    {
                        // Same order as above: the name lookup has to use the id before it is
                        // replaced.
                        customWorkflow.CustomFlow.Name = mappings[customWorkflow.CustomFlow.Id].Name;
                        customWorkflow.CustomFlow.Id = mappings[customWorkflow.CustomFlow.Id].Id;
                    }
                }
            }

            // The typed object is what gets serialized, so JSON properties that MapConfiguration
            // does not model are not written back.
            var newConfiguration = NServiceKit.Text.JsonSerializer.SerializeToString(configuration);
            portletConfigurationService.Set(portletId, newConfiguration);
        }

        /// <summary>
        /// No list-of-values references are reported for the map.
        /// </summary>
        public IReadOnlyList<string> GetAssociatedListOfValues(int id)
        {
            return new List<string>();
        }

        /// <summary>
        /// Gives every custom flow and the tooltip a fresh Guid code and saves the configuration.
        /// It returns old code text -&gt; new code text; these codes are the ones
        /// GetTranslatableObjectsById puts into its keys. Each call generates new codes, so two
        /// calls give different results.
        /// </summary>
        public IReadOnlyDictionary<string, string> SetNewObjectIdsForPortletProperties(int portletId)
        {
            var mappings = new Dictionary<string, string>();

            var configurationJson = portletConfigurationService.Get(portletId);
            var configuration = NServiceKit.Text.JsonSerializer.DeserializeFromString<MapConfiguration>(configurationJson);

            if (configuration.FlowConfiguration?.CustomFlows != null)
            {
                foreach (var customFlowMarker in configuration.FlowConfiguration?.CustomFlows)
                {
                    // The old code is captured as text before it is overwritten. Two flows that
                    // share a code would make Add throw on the second one.
                    var oldCode = customFlowMarker.Code.ToString();
                    customFlowMarker.Code = Guid.NewGuid();
                    mappings.Add(oldCode, customFlowMarker.Code.ToString());
                }
            }

            // Unlike the custom flows, the tooltip section is used without a null check, so it
            // must be present.
            var oldCodeTooltip = configuration.TooltipConfiguration.Code.ToString();
            var newCodeTooltip = Guid.NewGuid();
            configuration.TooltipConfiguration.Code = newCodeTooltip;
            mappings.Add(oldCodeTooltip, newCodeTooltip.ToString());

            var newConfiguration = NServiceKit.Text.JsonSerializer.SerializeToString(configuration);
            portletConfigurationService.Set(portletId, newConfiguration);

            return mappings;
        }

        public void SetNewQueryIdsForPortletProperties(int portletId, IReadOnlyDictionary<Guid, Guid> mappings)
        {
            //does not contain query
        }

        /// <summary>
        /// Does nothing; no portlet ids are rewritten in the map configuration.
        /// </summary>
        public void SetNewPortletIds(int portletId, Dictionary<int, int> portletIdsDictionary)
        {
        }

        /// <summary>
        /// Serializes a fresh MapConfiguration, so a new portlet starts with every section created
        /// and DisplayMode set to "Default".
        /// </summary>
        public string GetEmptyConfigurationObject()
        {
            return NServiceKit.Text.JsonSerializer.SerializeToString(new MapConfiguration());
        }

        /// <summary>
        /// Performs no validation.
        /// </summary>
        public void ValidateModel(int id)
        {
        }
    }
}
