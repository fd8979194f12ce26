/*
 * Connects the resource buckets portlet to the host's plugin lifecycle. Install adds the plugin's
 * registration row through raw SQL. The other methods work on the portlet's configuration, which
 * is stored as a JSON string keyed by portlet id. They read it, report translatable texts and
 * linked workflows, or swap in new object codes and workflow ids. Each method deserializes a fresh
 * copy from storage. Only the two rewriting methods serialize the result and store it back.
 */
using ElbeRix.Portal.Interfaces;
using ElbeRix.Portal.Interfaces.Configuration;
using Workflow = ElbeRix.Portal.Interfaces.Workflow;
using ElbeRix.Portal.PortletPlugin.ResourceBuckets.Configuration;
using NServiceKit.Text;
using System;
using System.Collections.Generic;

namespace ElbeRix.Portal.PortletPlugin.ResourceBuckets
{
    public class ResourceBucketsPluginPackage : IPluginPackage
    {
        private readonly IExecuteRawSqlService executeRawSqlService;
        /// <summary>
        /// Reads and writes the portlet's configuration as a JSON string keyed by portlet id. Every
        /// configuration method below goes through it.
        /// </summary>
        private readonly IPortletConfigurationService portletConfigurationService;

        public ResourceBucketsPluginPackage(
            IExecuteRawSqlService executeRawSqlService,
            IPortletConfigurationService portletConfigurationService)
        {
            // Both dependencies are checked here, so a missing one fails at construction rather
            // than at the first install or configuration call.
            this.executeRawSqlService = executeRawSqlService ?? throw new ArgumentNullException(nameof(executeRawSqlService));
            this.portletConfigurationService = portletConfigurationService ?? throw new ArgumentNullException(nameof(portletConfigurationService));
        }

        /// <summary>
        /// Must stay equal to the Code value written by Install, and Description to the Description
        /// value, because the SQL text repeats both literally.
        /// </summary>
        public string Code => "ResourceBuckets";

        public string Description => "Resource Buckets";

        public IList<IError> Install()
        {
            // Writes State and Type as 0 and passes false through to the raw SQL service
            // unchanged. The returned error list is always empty, so a failed insert can only
            // surface as an exception from Execute.
            executeRawSqlService.Execute("INSERT INTO  [Plugin] ([Code], [Description], [State], [Type]) VALUES ('ResourceBuckets', 'Resource Buckets', 0, 0)", false);
            return new List<IError>();
        }

        public IReadOnlyDictionary<string, string> GetTranslatableObjectsById(int id)
        {
            var result = new Dictionary<string, string>();

            var resourceBucketsConfiguration = JsonSerializer.DeserializeFromString<ResourceBucketsConfiguration>(portletConfigurationService.Get(id));
            
            // Because of this early return, a configuration without custom flows yields an empty
            // result, and its tooltip is skipped even when it has text.
            if (resourceBucketsConfiguration.FlowConfiguration?.CustomFlows == null)
                return result;

            // Each key is the flow's Code, formatted as text, followed by "-DisplayName". Two
            // flows with the same Code make Dictionary.Add throw an ArgumentException.
            foreach (var flow in resourceBucketsConfiguration.FlowConfiguration?.CustomFlows)
            {
                result.Add(string.Format("{0}-DisplayName", flow.Code), flow.DisplayName);
            }
            // The tooltip is listed only when its text is non-empty. Its key uses the tooltip's
            // own Code with a "-Tooltip" suffix.
            if(!string.IsNullOrEmpty(resourceBucketsConfiguration.TooltipConfiguration?.Tooltip))
                result.Add(string.Format("{0}-Tooltip", resourceBucketsConfiguration.TooltipConfiguration.Code), resourceBucketsConfiguration.TooltipConfiguration.Tooltip);

            return result;
        }

        public IReadOnlyDictionary<string, string> SetNewObjectIdsForPortletProperties(int portletId)
        {
            var result = new Dictionary<string, string>();

            var resourceConfiguration = JsonSerializer.DeserializeFromString<ResourceBucketsConfiguration>(portletConfigurationService.Get(portletId));

            if (resourceConfiguration.FlowConfiguration?.CustomFlows == null)
                return result;

            // Gives every custom flow a fresh Guid and maps the old code text to the new code
            // text. These are the same text forms used as key prefixes in
            // GetTranslatableObjectsById. A duplicate old code makes Add throw before anything is
            // stored.
            foreach (var flow in resourceConfiguration.FlowConfiguration?.CustomFlows)
            {
                var oldCode = flow.Code.ToString();
                flow.Code = Guid.NewGuid();
                result.Add(oldCode, flow.Code.ToString());
            }
            // The tooltip code is regenerated only when the tooltip has text. Otherwise it keeps
            // its old code and gets no entry in the map.
            if (!string.IsNullOrEmpty(resourceConfiguration.TooltipConfiguration?.Tooltip))
            {
                var oldCode = resourceConfiguration.TooltipConfiguration.Code.ToString();
                resourceConfiguration.TooltipConfiguration.Code = Guid.NewGuid();
                result.Add(oldCode, resourceConfiguration.TooltipConfiguration.Code.ToString());
            }

            // Storing the configuration is what makes the new codes take effect. After the early
            // return above, nothing is stored, so with no custom flows the tooltip code also stays
            // unchanged.
            var newConfigurationAsString = JsonSerializer.SerializeToString(resourceConfiguration);
            portletConfigurationService.Set(portletId, newConfigurationAsString);

            return result;
        }

        /// <summary>
        /// Unlike the two methods above, this dereferences FlowConfiguration without a null check.
        /// A stored configuration without it makes this throw a NullReferenceException.
        /// </summary>
        public IReadOnlyDictionary<Guid, Workflow> GetAssociatedWorkflows(int portletId)
        {
            var workflows = new Dictionary<Guid, Workflow>();

            var configuration = JsonSerializer.DeserializeFromString<ResourceBucketsConfiguration>(portletConfigurationService.Get(portletId));

            // The checks run in a fixed order: double-click, drop, create, then custom flows.
            // ContainsKey keeps only the first type seen for an id. For example, if the
            // double-click and drop tasks share one workflow id, only a DoubleClick entry is
            // returned.
            if (configuration.FlowConfiguration.DoubleClickTask != null && !workflows.ContainsKey(configuration.FlowConfiguration.DoubleClickTask.Id))
                workflows.Add(configuration.FlowConfiguration.DoubleClickTask.Id, new Workflow
                {
                    Id = configuration.FlowConfiguration.DoubleClickTask.Id,
                    Name = configuration.FlowConfiguration.DoubleClickTask.Name,
                    WorkflowType = WorkflowType.DoubleClick
                });

            if (configuration.FlowConfiguration.DropTask != null && !workflows.ContainsKey(configuration.FlowConfiguration.DropTask.Id))
                workflows.Add(configuration.FlowConfiguration.DropTask.Id, new Workflow
                {
                    Id = configuration.FlowConfiguration.DropTask.Id,
                    Name = configuration.FlowConfiguration.DropTask.Name,
                    WorkflowType = WorkflowType.DropTask
                });

            if (configuration.FlowConfiguration.CreateTask != null && !workflows.ContainsKey(configuration.FlowConfiguration.CreateTask.Id))
                workflows.Add(configuration.FlowConfiguration.CreateTask.Id, new Workflow
                {
                    Id = configuration.FlowConfiguration.CreateTask.Id,
                    Name = configuration.FlowConfiguration.CreateTask.Name,
                    WorkflowType = WorkflowType.CreateTask
                });

            // Every custom flow in the list must have a non-null CustomFlow, because its Id is
            // read without a check.
            if (configuration.FlowConfiguration.CustomFlows != null && configuration.FlowConfiguration.CustomFlows.Count > 0)
            {
                foreach (var flow in configuration.FlowConfiguration.CustomFlows)
                {
                    if (!workflows.ContainsKey(flow.CustomFlow.Id))
                        workflows.Add(flow.CustomFlow.Id, new Workflow
                        {
                            Id = flow.CustomFlow.Id,
                            Name = flow.CustomFlow.Name,
                            WorkflowType = WorkflowType.Custom
                        });
                }
            }

            return workflows;
        }

        /// <summary>
        /// The mappings are keyed by old workflow id, and each value supplies the replacement id
        /// and name. Entries whose id is not in the mappings stay as they are.
        /// </summary>
        public void SetNewWorkflowIds(int portletId, IReadOnlyDictionary<Guid, Workflow> mappings)
        {
            var configuration = JsonSerializer.DeserializeFromString<ResourceBucketsConfiguration>(portletConfigurationService.Get(portletId));

            if (configuration.FlowConfiguration.DoubleClickTask != null
                  && mappings.ContainsKey(configuration.FlowConfiguration.DoubleClickTask.Id))
            {
                // Name must be copied before Id is overwritten. The lookup key is the current Id,
                // so reversing the two lines would look up the new id and usually fail or pick the
                // wrong entry.
                configuration.FlowConfiguration.DoubleClickTask.Name = mappings[configuration.FlowConfiguration.DoubleClickTask.Id].Name;
                configuration.FlowConfiguration.DoubleClickTask.Id = mappings[configuration.FlowConfiguration.DoubleClickTask.Id].Id;
            }
            if (configuration.FlowConfiguration.DropTask != null
                  && mappings.ContainsKey(configuration.FlowConfiguration.DropTask.Id))
            {
                configuration.FlowConfiguration.DropTask.Name = mappings[configuration.FlowConfiguration.DropTask.Id].Name;
                configuration.FlowConfiguration.DropTask.Id = mappings[configuration.FlowConfiguration.DropTask.Id].Id;
            }

            if (configuration.FlowConfiguration.CreateTask != null
                && mappings.ContainsKey(configuration.FlowConfiguration.CreateTask.Id))
            {
                configuration.FlowConfiguration.CreateTask.Name = mappings[configuration.FlowConfiguration.CreateTask.Id].Name;
                configuration.FlowConfiguration.CreateTask.Id = mappings[configuration.FlowConfiguration.CreateTask.Id].Id;
            }

            if (configuration.FlowConfiguration.CreateTask != null
              && mappings.ContainsKey(configuration.FlowConfiguration.CreateTask.Id))
            {
                configuration.FlowConfiguration.CreateTask.Name = mappings[configuration.FlowConfiguration.CreateTask.Id].Name;
                configuration.FlowConfiguration.CreateTask.Id = mappings[configuration.FlowConfiguration.CreateTask.Id].Id;
            }

            if (configuration.FlowConfiguration.CustomFlows != null && configuration.FlowConfiguration.CustomFlows.Count > 0)
            {
                foreach (var flow in configuration.FlowConfiguration.CustomFlows)
                {
                    // The same Name-before-Id order applies to each custom flow. Flows without a
                    // mapping keep their ids.
                    if (mappings.ContainsKey(flow.CustomFlow.Id))
                    {
                        flow.CustomFlow.Name = mappings[flow.CustomFlow.Id].Name;
                        flow.CustomFlow.Id = mappings[flow.CustomFlow.Id].Id;
                    }
                }
            }

            // Unlike SetNewObjectIdsForPortletProperties, this always stores the configuration,
            // even when no id changed.
            var newConfigurationAsString = JsonSerializer.SerializeToString(configuration);
            portletConfigurationService.Set(portletId, newConfigurationAsString);
        }

        public IReadOnlyList<string> GetAssociatedListOfValues(int id)
        {
            return new List<string>();
        }


        public void SetNewQueryIdsForPortletProperties(int portletId, IReadOnlyDictionary<Guid, Guid> mappings)
        {
        }

        public void SetNewPortletIds(int portletId, Dictionary<int, int> portletIdsDictionary)
        {
        }

        /// <summary>
        /// The result has whatever shape and defaults a newly constructed
        /// ResourceBucketsConfiguration serializes to.
        /// </summary>
        public string GetEmptyConfigurationObject()
        {
            return JsonSerializer.SerializeToString(new ResourceBucketsConfiguration());
        }

        public void ValidateModel(int id)
        {
          
        }
    }
}
