/*
 * Handles package-level tasks for the Gantt portlet plugin: adding its Plugin row on install, and
 * reading or rewriting a portlet's stored JSON configuration as a GanttConfiguration. Every method
 * that takes a portlet id deserializes the configuration fresh from the portlet configuration
 * service, edits it in memory, and writes it back with Set only where it changes something;
 * nothing is cached between calls. GetAssociatedWorkflows collects workflow ids that
 * SetNewWorkflowIds later remaps. GetTranslatableObjectsById lists translation keys by code, and
 * SetNewObjectIdsForPortletProperties renews those same codes, walking the sections in the same
 * order with the same early returns. The list-of-values, query-id and portlet-id members do
 * nothing.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Portal.Interfaces;
using ElbeRix.Portal.Interfaces.Configuration;
using Workflow = ElbeRix.Portal.Interfaces.Workflow;
using ElbeRix.Portal.PortletPlugin.Gantt.Configuration;
using NServiceKit.Text;

namespace ElbeRix.Portal.PortletPlugin.Gantt
{
    public class GanttPluginPackage : IPluginPackage
    {
        /// <summary>
        /// Holds each portlet's configuration as a JSON string; methods read it with Get and store
        /// changes with Set.
        /// </summary>
        private readonly IPortletConfigurationService portletConfigurationService;
        private readonly IExecuteRawSqlService executeRawSqlService;

        /// <summary>
        /// Both dependencies are required; a null one throws ArgumentNullException at construction.
        /// </summary>
        public GanttPluginPackage(IExecuteRawSqlService executeRawSqlService,
            IPortletConfigurationService portletConfigurationService)
        {
            this.portletConfigurationService = portletConfigurationService ??
                                               throw new ArgumentNullException(nameof(portletConfigurationService));
            this.executeRawSqlService =
                executeRawSqlService ?? throw new ArgumentNullException(nameof(executeRawSqlService));
        }

        /// <summary>
        /// Inserts a single Plugin row whose code matches Code below. It always returns an empty
        /// error list, so no error is ever reported through the return value.
        /// </summary>
        public IList<IError> Install()
        {
            this.executeRawSqlService.Execute("INSERT INTO  [Plugin] ([Code], [Description], [State], [Type]) "
                                              + "VALUES ('Gantt', 'Gantt', 0, 0)", false);
            return new List<IError>();
        }

        public string Code => "Gantt";
        public string Description => "Gantt";

        public IReadOnlyDictionary<Guid, Workflow> GetAssociatedWorkflows(int portletId)
        {
            var result = new Dictionary<Guid, Workflow>();
            // FlowConfiguration is dereferenced without a null check below, so the stored JSON
            // must contain it.
            var config =
                JsonSerializer.DeserializeFromString<GanttConfiguration>(
                    this.portletConfigurationService.Get(portletId));

            // Checked in the order double click, drop, create dependency, delete dependency, reorder
            // tasks (recorded as a drop, as no type of its own exists), then custom flows, which
            // decides the recorded type for a shared id.
            if (config.FlowConfiguration.DoubleClickTask != null &&
                !result.ContainsKey(config.FlowConfiguration.DoubleClickTask.Id))
            {
                // With the existing check order, if DropTask and a custom flow share id X, X is
                // recorded once as DropTask and the custom flow entry is skipped.
                result.Add(config.FlowConfiguration.DoubleClickTask.Id,
                    new Workflow
                    {
                        Id = config.FlowConfiguration.DoubleClickTask.Id,
                        Name = config.FlowConfiguration.DoubleClickTask.Name,
                        WorkflowType = WorkflowType.DoubleClick,
                    });
            }

            if (config.FlowConfiguration.DropTask != null &&
                !result.ContainsKey(config.FlowConfiguration.DropTask.Id))
            {
                result.Add(config.FlowConfiguration.DropTask.Id,
                    new Workflow
                    {
                        Id = config.FlowConfiguration.DropTask.Id,
                        Name = config.FlowConfiguration.DropTask.Name,
                        WorkflowType = WorkflowType.DropTask,
                    });
            }

            if (config.FlowConfiguration.CreateDependency != null &&
                !result.ContainsKey(config.FlowConfiguration.CreateDependency.Id))
            {
                result.Add(config.FlowConfiguration.CreateDependency.Id,
                    new Workflow
                    {
                        Id = config.FlowConfiguration.CreateDependency.Id,
                        Name = config.FlowConfiguration.CreateDependency.Name,
                        WorkflowType = WorkflowType.CreateDependency,
                    });
            }

            if (config.FlowConfiguration.DeleteDependency != null &&
                !result.ContainsKey(config.FlowConfiguration.DeleteDependency.Id))
            {
                result.Add(config.FlowConfiguration.DeleteDependency.Id,
                    new Workflow
                    {
                        Id = config.FlowConfiguration.DeleteDependency.Id,
                        Name = config.FlowConfiguration.DeleteDependency.Name,
                        WorkflowType = WorkflowType.DeleteDependency
                    });
            }

            if (config.FlowConfiguration.ReorderTasks != null &&
                !result.ContainsKey(config.FlowConfiguration.ReorderTasks.Id))
            {
                result.Add(config.FlowConfiguration.ReorderTasks.Id,
                    new Workflow
                    {
                        Id = config.FlowConfiguration.ReorderTasks.Id,
                        Name = config.FlowConfiguration.ReorderTasks.Name,
                        WorkflowType = WorkflowType.DropTask
                    });
            }

            // A null or empty custom flow list adds nothing. Each entry's CustomFlow is read
            // directly, so none may be null.
            if (config.FlowConfiguration.CustomFlows != null && config.FlowConfiguration.CustomFlows.Count > 0)
            {
                foreach (var customFlow in config.FlowConfiguration.CustomFlows)
                {
                    if (!result.ContainsKey(customFlow.CustomFlow.Id))
                    {
                        result.Add(customFlow.CustomFlow.Id, new Workflow
                        {
                            Id = customFlow.CustomFlow.Id,
                            Name = customFlow.CustomFlow.Name,
                            WorkflowType = WorkflowType.Custom
                        });
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// For each configured flow whose current id is a key in mappings, copies the mapped
        /// workflow's name and id into the configuration. Ids missing from mappings keep their old
        /// values. The configuration is saved even when nothing matched.
        /// </summary>
        public void SetNewWorkflowIds(int portletId, IReadOnlyDictionary<Guid, Workflow> mappings)
        {
            var config =
                JsonSerializer.DeserializeFromString<GanttConfiguration>(
                    this.portletConfigurationService.Get(portletId));

            if (config.FlowConfiguration.DoubleClickTask != null &&
                mappings.ContainsKey(config.FlowConfiguration.DoubleClickTask.Id))
            {
                // Name must be set before Id, because both lookups use the old Id as the key.
                // Reversing the order would look up the new id, which is usually absent and would
                // throw KeyNotFoundException.
                config.FlowConfiguration.DoubleClickTask.Name =
                    mappings[config.FlowConfiguration.DoubleClickTask.Id].Name;
                config.FlowConfiguration.DoubleClickTask.Id =
                    mappings[config.FlowConfiguration.DoubleClickTask.Id].Id;
            }

            if (config.FlowConfiguration.DropTask != null &&
                mappings.ContainsKey(config.FlowConfiguration.DropTask.Id))
            {
                config.FlowConfiguration.DropTask.Name = mappings[config.FlowConfiguration.DropTask.Id].Name;
                config.FlowConfiguration.DropTask.Id = mappings[config.FlowConfiguration.DropTask.Id].Id;
            }

            if (config.FlowConfiguration.CreateDependency != null &&
                mappings.ContainsKey(config.FlowConfiguration.CreateDependency.Id))
            {
                config.FlowConfiguration.CreateDependency.Name =
                    mappings[config.FlowConfiguration.CreateDependency.Id].Name;
                config.FlowConfiguration.CreateDependency.Id =
                    mappings[config.FlowConfiguration.CreateDependency.Id].Id;
            }

            if (config.FlowConfiguration.DeleteDependency != null &&
                mappings.ContainsKey(config.FlowConfiguration.DeleteDependency.Id))
            {
                config.FlowConfiguration.DeleteDependency.Name =
                    mappings[config.FlowConfiguration.DeleteDependency.Id].Name;
                config.FlowConfiguration.DeleteDependency.Id =
                    mappings[config.FlowConfiguration.DeleteDependency.Id].Id;
            }

            if (config.FlowConfiguration.ReorderTasks != null &&
                mappings.ContainsKey(config.FlowConfiguration.ReorderTasks.Id))
            {
                config.FlowConfiguration.ReorderTasks.Name =
                    mappings[config.FlowConfiguration.ReorderTasks.Id].Name;
                config.FlowConfiguration.ReorderTasks.Id =
                    mappings[config.FlowConfiguration.ReorderTasks.Id].Id;
            }

            if (config.FlowConfiguration.CustomFlows != null && config.FlowConfiguration.CustomFlows.Count > 0)
            {
                // Custom flows follow the same name-then-id order, for the same reason.
                foreach (var customFlow in config.FlowConfiguration.CustomFlows)
                {
                    if (mappings.ContainsKey(customFlow.CustomFlow.Id))
                    {
                        customFlow.CustomFlow.Name =
                            mappings[customFlow.CustomFlow.Id].Name;
                        customFlow.CustomFlow.Id =
                            mappings[customFlow.CustomFlow.Id].Id;
                    }
                }
            }

            var newConfiguration = JsonSerializer.SerializeToString(config);
            this.portletConfigurationService.Set(portletId, newConfiguration);
        }

        public IReadOnlyList<string> GetAssociatedListOfValues(int id)
        {
            // The Gantt configuration has no lists of values, so the result is always empty.
            return new List<string>();
        }


        /// <summary>
        /// Builds translation keys of the form "{code}-DisplayName" for custom flows and columns,
        /// and "{code}-Tooltip" for the tooltip. For example, a column with code g and name "Owner"
        /// gives "g-DisplayName" → "Owner". With no custom flows the result is empty even if
        /// columns exist, and with no columns the tooltip is skipped. Two items with the same code
        /// make Add throw.
        /// </summary>
        public IReadOnlyDictionary<string, string> GetTranslatableObjectsById(int id)
        {
            var result = new Dictionary<string, string>();
            var config = JsonSerializer.DeserializeFromString<GanttConfiguration>(
                this.portletConfigurationService.Get(id));

            if (config.FlowConfiguration?.CustomFlows == null)
            {
                return result;
            }

            foreach (var customFlow in config.FlowConfiguration?.CustomFlows)
            {
                result.Add($"{customFlow.Code}-DisplayName", customFlow.DisplayName);
            }

            if (config.ColumnsConfiguration?.Columns == null)
            {
                return result;
            }

            foreach (var columnConfiguration in config.ColumnsConfiguration?.Columns)
            {
                result.Add($"{columnConfiguration.Code}-DisplayName", columnConfiguration.ColumnName);
            }

            // The tooltip is listed only when its text is non-empty.
            if (!string.IsNullOrEmpty(config.TooltipConfiguration?.Tooltip))
            {
                result.Add($"{config.TooltipConfiguration.Code}-Tooltip", config.TooltipConfiguration.Tooltip);
            }

            return result;
        }

        /// <summary>
        /// Gives every column whose Code is Guid.Empty a new Guid, so that each column has a code
        /// usable as a translation key. The Columns list must not be null whenever
        /// ColumnsConfiguration is set.
        /// </summary>
        public void ValidateModel(int portletId)
        {
            var config = JsonSerializer.DeserializeFromString<GanttConfiguration>(
                this.portletConfigurationService.Get(portletId));

            var needUpdate = false;
            if (config.ColumnsConfiguration != null)
            {
                foreach (var columnConfiguration in config.ColumnsConfiguration.Columns)
                {
                    if (columnConfiguration.Code == Guid.Empty)
                    {
                        columnConfiguration.Code = Guid.NewGuid();
                        needUpdate = true;
                    }
                }
            }

            // Nothing is written unless at least one code was filled in.
            if (!needUpdate)
            {
                return;
            }

            var newConfiguration = JsonSerializer.SerializeToString(config);
            this.portletConfigurationService.Set(portletId, newConfiguration);
        }

        /// <summary>
        /// Replaces every custom flow, column and tooltip code with a new Guid and returns a map
        /// from each old code string to its new one. These are the same codes that
        /// GetTranslatableObjectsById uses to build its keys.
        /// </summary>
        public IReadOnlyDictionary<string, string> SetNewObjectIdsForPortletProperties(int portletId)
        {
            var result = new Dictionary<string, string>();
            var config =
                JsonSerializer.DeserializeFromString<GanttConfiguration>(
                    this.portletConfigurationService.Get(portletId));

            // The early returns match GetTranslatableObjectsById: with no custom flows nothing is
            // renewed or saved, and with no columns the tooltip keeps its code and only the custom
            // flow codes are saved.
            if (config.FlowConfiguration?.CustomFlows == null)
            {
                return result;
            }

            foreach (var customFlow in config.FlowConfiguration?.CustomFlows)
            {
                // The old code is read before it is overwritten, so each result pair runs old →
                // new.
                var oldCustomFlowId = customFlow.Code.ToString();
                customFlow.Code = Guid.NewGuid();
                result.Add(oldCustomFlowId, customFlow.Code.ToString());
            }

            if (config.ColumnsConfiguration?.Columns == null)
            {
                // With no columns, the renewed custom flow codes are still saved before returning.
                this.portletConfigurationService.Set(portletId, JsonSerializer.SerializeToString(config));
                return result;
            }

            foreach (var columnConfiguration in config.ColumnsConfiguration?.Columns)
            {
                var oldColumnConfigurationId = columnConfiguration.Code.ToString();
                columnConfiguration.Code = Guid.NewGuid();
                result.Add(oldColumnConfigurationId, columnConfiguration.Code.ToString());
            }

            // The tooltip code is renewed only when the tooltip has text, the same condition under
            // which GetTranslatableObjectsById lists it.
            if (!string.IsNullOrEmpty(config.TooltipConfiguration?.Tooltip))
            {
                var oldTooltipId = config.TooltipConfiguration.Code.ToString();
                config.TooltipConfiguration.Code = Guid.NewGuid();
                result.Add(oldTooltipId, config.TooltipConfiguration.Code.ToString());
            }

            var newConfiguration = JsonSerializer.SerializeToString(config);
            this.portletConfigurationService.Set(portletId, newConfiguration);

            return result;
        }

        /// <summary>
        /// Does nothing; query id mappings leave the configuration unchanged.
        /// </summary>
        public void SetNewQueryIdsForPortletProperties(int portletId, IReadOnlyDictionary<Guid, Guid> mappings)
        {
        }

        /// <summary>
        /// Does nothing; portlet id mappings leave the configuration unchanged.
        /// </summary>
        public void SetNewPortletIds(int portletId, Dictionary<int, int> portletIdsDictionary)
        {
        }

        public string GetEmptyConfigurationObject()
        {
            // Serializes a default-constructed GanttConfiguration as the starting configuration
            // for a new portlet.
            return JsonSerializer.SerializeToString(new GanttConfiguration());
        }
    }
}
