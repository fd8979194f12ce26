/*
 * Supplies install and per-portlet configuration upkeep for the scheduler portlet. Each method
 * that needs the configuration reads the stored JSON string by portlet id and deserializes it into
 * SchedulerConfiguration. Where a method changes anything, it serializes the whole object back and
 * stores it. GetAssociatedWorkflows lists the workflows referenced by the create, double-click,
 * drop and custom flows, and SetNewWorkflowIds rewrites those same references from a mapping keyed
 * by old Id. GetTranslatableObjectsById collects custom-flow and tooltip texts by code, and
 * SetNewObjectIdsForPortletProperties replaces those codes with new Guids.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Portal.Interfaces;
using ElbeRix.Portal.Interfaces.Configuration;
using Workflow = ElbeRix.Portal.Interfaces.Workflow;
using ElbeRix.Portal.PortletPlugin.Scheduler.Configuration;
using NServiceKit.Text;

namespace ElbeRix.Portal.PortletPlugin.Scheduler
{
	public class SchedulerPluginPackage : IPluginPackage
	{
		private readonly IPortletConfigurationService portletConfigurationService;
		private readonly IExecuteRawSqlService executeRawSqlService;

		/// <summary>
		/// Both dependencies are required; a null one throws here rather than inside a later call.
		/// </summary>
		public SchedulerPluginPackage(IExecuteRawSqlService executeRawSqlService, IPortletConfigurationService portletConfigurationService)
		{
			if (portletConfigurationService == null)
				throw new ArgumentNullException("portletConfigurationService");

			if (executeRawSqlService == null)
				throw new ArgumentNullException("executeRawSqlService");

			this.portletConfigurationService = portletConfigurationService;
			this.executeRawSqlService = executeRawSqlService;
		}

		#region IInstallable

		/// <summary>
		/// Inserts the plugin row with the same Code as the Code property below and always returns
		/// an empty error list.
		/// </summary>
		public IList<IError> Install()
		{
			const string sql = @"INSERT INTO  [Plugin] ([Code], [Description], [State], [Type]) VALUES ('Scheduler', 'Scheduler', 0, 0)";
			executeRawSqlService.Execute(sql, false);
			return new List<IError>();
		}

		#endregion

		#region IPluginPackage

		public string Code
		{
			get { return "Scheduler"; }
		}

		public string Description
		{
			get { return "Scheduler"; }
		}

		/// <summary>
		/// Collects each workflow referenced by the portlet's configuration into a dictionary keyed
		/// by workflow Id. Entries are tried in a fixed order (create, double-click, drop, then
		/// custom flows), and the first one seen for an Id wins. For example, if the create and
		/// drop tasks share Id X, the result holds one entry for X, of type CreateTask.
		/// </summary>
		public IReadOnlyDictionary<Guid, Workflow> GetAssociatedWorkflows(int portletId)
		{
			var workflows = new Dictionary<Guid, Workflow>();
			var configuration = JsonSerializer.DeserializeFromString<SchedulerConfiguration>(portletConfigurationService.Get(portletId));

			if (configuration.FlowConfiguration.CreateTask != null && !workflows.ContainsKey(configuration.FlowConfiguration.CreateTask.Id))
			{
				workflows.Add(configuration.FlowConfiguration.CreateTask.Id, new Workflow { Id = configuration.FlowConfiguration.CreateTask.Id, Name = configuration.FlowConfiguration.CreateTask.Name, WorkflowType = WorkflowType.CreateTask });
			}

			if (configuration.FlowConfiguration.DoubleClickTask != null && !workflows.ContainsKey(configuration.FlowConfiguration.DoubleClickTask.Id))
			{
				workflows.Add(configuration.FlowConfiguration.DoubleClickTask.Id, new Workflow { Id = configuration.FlowConfiguration.DoubleClickTask.Id, Name = configuration.FlowConfiguration.DoubleClickTask.Name, WorkflowType = WorkflowType.DoubleClick });
			}

			if (configuration.FlowConfiguration.DropTask != null && !workflows.ContainsKey(configuration.FlowConfiguration.DropTask.Id))
			{
				workflows.Add(configuration.FlowConfiguration.DropTask.Id, new Workflow { Id = configuration.FlowConfiguration.DropTask.Id, Name = configuration.FlowConfiguration.DropTask.Name, WorkflowType = WorkflowType.DropTask });
			}

			// Custom flows add entries of type Custom; an Id already taken by a fixed task or an
			// earlier custom flow is skipped.
			if (configuration.FlowConfiguration.CustomFlows != null && configuration.FlowConfiguration.CustomFlows.Count > 0)
			{
				foreach (var customFlow in configuration.FlowConfiguration.CustomFlows)
				{
					if (!workflows.ContainsKey(customFlow.CustomFlow.Id))
					{
						workflows.Add(customFlow.CustomFlow.Id, new Workflow { Id = customFlow.CustomFlow.Id, Name = customFlow.CustomFlow.Name, WorkflowType = WorkflowType.Custom });
					}
				}
			}

			return workflows;
		}

		/// <summary>
		/// Rewrites the workflow references in the stored configuration using mappings from old Id
		/// to new workflow, then saves it. A reference whose Id is not a key in mappings is left
		/// unchanged.
		/// </summary>
		public void SetNewWorkflowIds(int portletId, IReadOnlyDictionary<Guid, Workflow> mappings)
		{
			var configuration = JsonSerializer.DeserializeFromString<SchedulerConfiguration>(portletConfigurationService.Get(portletId));

			if (configuration.FlowConfiguration.CreateTask != null && mappings.ContainsKey(configuration.FlowConfiguration.CreateTask.Id))
			{
				// Name is copied before Id is replaced because the old Id is the lookup key;
				// swapping the two lines would look up the new Id and either throw or read the
				// wrong entry.
				configuration.FlowConfiguration.CreateTask.Name = mappings[configuration.FlowConfiguration.CreateTask.Id].Name;
				configuration.FlowConfiguration.CreateTask.Id = mappings[configuration.FlowConfiguration.CreateTask.Id].Id;
			}

			if (configuration.FlowConfiguration.DoubleClickTask != null && mappings.ContainsKey(configuration.FlowConfiguration.DoubleClickTask.Id))
			{
				configuration.FlowConfiguration.DoubleClickTask.Name = mappings[configuration.FlowConfiguration.DoubleClickTask.Id].Name;
				configuration.FlowConfiguration.DoubleClickTask.Id = mappings[configuration.FlowConfiguration.DoubleClickTask.Id].Id;
			}

			if (configuration.FlowConfiguration.DropTask != null && mappings.ContainsKey(configuration.FlowConfiguration.DropTask.Id))
			{
				configuration.FlowConfiguration.DropTask.Name = mappings[configuration.FlowConfiguration.DropTask.Id].Name;
				configuration.FlowConfiguration.DropTask.Id = mappings[configuration.FlowConfiguration.DropTask.Id].Id;
			}

			if (configuration.FlowConfiguration.CustomFlows != null && configuration.FlowConfiguration.CustomFlows.Count > 0)
			{
				foreach (var customFlow in configuration.FlowConfiguration.CustomFlows)
				{
					if (mappings.ContainsKey(customFlow.CustomFlow.Id))
					{
						customFlow.CustomFlow.Name = mappings[customFlow.CustomFlow.Id].Name;
						customFlow.CustomFlow.Id = mappings[customFlow.CustomFlow.Id].Id;
					}
				}
			}

			var serializedConfiguration = JsonSerializer.SerializeToString(configuration);

			portletConfigurationService.Set(portletId, serializedConfiguration);
		}

		public IReadOnlyList<string> GetAssociatedListOfValues(int id)
		{
			return new List<string>();
		}

		/// <summary>
		/// Gathers translatable texts keyed by object code plus a suffix; e.g. a custom flow with
		/// Code c and DisplayName "Approve" yields "c-DisplayName" -&gt; "Approve".
		/// </summary>
		public IReadOnlyDictionary<string, string> GetTranslatableObjectsById(int id)
		{
			var translatableObjects = new Dictionary<string, string>();
			var portletConfiguration = JsonSerializer.DeserializeFromString<SchedulerConfiguration>(portletConfigurationService.Get(id));
			// Without custom flows the method returns here, so the tooltip below is collected only
			// when CustomFlows is non-null.
			if (portletConfiguration.FlowConfiguration?.CustomFlows == null)
			{
				return translatableObjects;
			}

			foreach (var customFlow in portletConfiguration.FlowConfiguration?.CustomFlows)
			{
				// Add throws on a repeated key, so two custom flows with the same Code make the
				// whole call fail.
				translatableObjects.Add($"{customFlow.Code}-DisplayName", customFlow.DisplayName);
			}

			if (!string.IsNullOrEmpty(portletConfiguration.TooltipConfiguration?.Tooltip))
			{
				translatableObjects.Add($"{portletConfiguration.TooltipConfiguration.Code}-Tooltip", portletConfiguration.TooltipConfiguration.Tooltip);
			}

			return translatableObjects;
		}

		public void ValidateModel(int portletId)
		{
		}

		/// <summary>
		/// Gives each custom flow, and a non-empty tooltip, a new Guid code, persists the
		/// configuration, and returns old code to new code as strings. Unlike
		/// GetTranslatableObjectsById, the keys here carry no -DisplayName or -Tooltip suffix.
		/// </summary>
		public IReadOnlyDictionary<string, string> SetNewObjectIdsForPortletProperties(int portletId)
		{
			var translatableObjects = new Dictionary<string, string>();
			var portletConfiguration = JsonSerializer.DeserializeFromString<SchedulerConfiguration>(portletConfigurationService.Get(portletId));
			if (portletConfiguration.FlowConfiguration?.CustomFlows == null)
			{
				return translatableObjects;
			}

			foreach (var customFlow in portletConfiguration.FlowConfiguration?.CustomFlows)
			{
				var oldCode = customFlow.Code.ToString();
				// The old code is captured as a string first, since after reassignment only the
				// new Guid remains on the object.
				customFlow.Code = Guid.NewGuid();
				translatableObjects.Add(oldCode, customFlow.Code.ToString());
			}
			if (!string.IsNullOrEmpty(portletConfiguration.TooltipConfiguration?.Tooltip))
			{
				var oldCode = portletConfiguration.TooltipConfiguration.Code.ToString();
				portletConfiguration.TooltipConfiguration.Code = Guid.NewGuid();
				translatableObjects.Add(oldCode, portletConfiguration.TooltipConfiguration.Code.ToString());
			}

			var serializedConfig = JsonSerializer.SerializeToString(portletConfiguration);
			portletConfigurationService.Set(portletId, serializedConfig);

			return translatableObjects;
		}

		public void SetNewQueryIdsForPortletProperties(int portletId, IReadOnlyDictionary<Guid, Guid> mappings)
		{
		}

		public void SetNewPortletIds(int portletId, Dictionary<int, int> portletIdsDictionary)
		{
		}

		public string GetEmptyConfigurationObject()
		{
			var portletConfiguration = new SchedulerConfiguration();

			return JsonSerializer.SerializeToString(portletConfiguration);
		}

		#endregion
	}
}
