/*
 * Handles admin reads, saves and deletes of menu configurations stored in the menu configuration
 * source. On read, each workflow item in the root items and in every category is filled in with
 * the roles allowed to start it and its swimlane flag. Both values come from the header of that
 * workflow's active version. On save, the new role names are compared with the stored copy, and
 * any change is logged as a menu system event. The event log and the write happen together under
 * one lock.
 */
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC.MenuConfiguration;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Framework.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Server.SharedServices;

namespace ElbeRix.Flow.Server.ApiImplementation
{
	public class MenuConfigurationAdminServer : IMenuConfigurationAdminServer<ServerSitting>, IFlowServerGateway
	{
		private readonly IMenuConfigurationSource _menuConfigurationSource;
		private readonly IWorkflowSource _workflowSource;
		private readonly IServerObjectVersionService _versionService;
		private readonly ISystemEventService _systemEventService;
		/// <summary>
		/// Keeps the event log and the insert-or-replace together so that concurrent saves on this
		/// instance do not interleave them. The role diff is computed before the lock is taken.
		/// </summary>
		private readonly object saveLock = new object();

		public MenuConfigurationAdminServer(IMenuConfigurationSource menuConfigurationSource, IWorkflowSource workflowSource,
			IServerObjectVersionService serverObjectVersionService, ISystemEventService systemEventService)
		{
			_menuConfigurationSource = menuConfigurationSource;
			_workflowSource = workflowSource;
			_versionService = serverObjectVersionService;
			_systemEventService = systemEventService;
		}

		public Task<FlowServerResponse<SharedFlowMenuConfiguration>> GetMenuConfiguration(ServerSitting sitting, Guid menuConfigurationIdentifier)
		{
			var menuConfig = _menuConfigurationSource.GetFlowMenuConfiguration(menuConfigurationIdentifier);

			SetRolesToMenuConfig(menuConfig);

			return Task.FromResult(new FlowServerResponse<SharedFlowMenuConfiguration>(menuConfig));
		}

		public Task<FlowServerResponse<IEnumerable<SharedFlowMenuConfiguration>>> GetMenuConfigurations(ServerSitting sitting)
		{
			var menuConfigs = _menuConfigurationSource.GetFlowMenuConfigurations().ToList();

			menuConfigs.ForEach(SetRolesToMenuConfig);

			return Task.FromResult(new FlowServerResponse<IEnumerable<SharedFlowMenuConfiguration>>(menuConfigs));
		}

		/// <summary>
		/// Tolerates nulls at every level: a null configuration, root item list or category list is
		/// skipped.
		/// </summary>
		private void SetRolesToMenuConfig(SharedFlowMenuConfiguration menuConfig)
		{
			SetRolesToMenuStartItems(menuConfig?.RootItems);

			menuConfig?.Categories?.ForEach(c =>
			{
				SetRolesToMenuStartItems(c.Items);
			});
		}

		public Task<FlowServerResponse<bool?>> SaveMenuConfiguration(ServerSitting sitting, SharedFlowMenuConfiguration sharedFlowMenuConfiguration)
		{
			// Validation throws instead of returning a failure response. A null Title is rejected,
			// but an empty one is accepted.
			if (sharedFlowMenuConfiguration.Identifier == Guid.Empty)
			{
				throw new ArgumentException("Invalid menu configuration identifier.");
			}
			if (sharedFlowMenuConfiguration.Title == null)
			{
				throw new ArgumentException("Menu configuration name can not be null.");
			}

			var oldConfiguration = _menuConfigurationSource.GetFlowMenuConfiguration(sharedFlowMenuConfiguration.Identifier);

			var rolesAdded = string.Empty;
			var rolesRemoved = string.Empty;

			// For example, stored roles A,B and new roles B,C give rolesAdded "C" and rolesRemoved
			// "A". A configuration not stored yet leaves both strings empty, so its first save
			// logs no event.
			if (oldConfiguration != null)
			{
				var oldRoleNames = oldConfiguration.RoleNames;
				rolesAdded = string.Join(",", sharedFlowMenuConfiguration.RoleNames.Except(oldRoleNames));
				rolesRemoved = string.Join(",", oldRoleNames.Except(sharedFlowMenuConfiguration.RoleNames));
			}

			lock (saveLock)
			{
				// An event is logged only when at least one role was added or removed. Other edits
				// are written without an event.
				if (!string.IsNullOrEmpty(rolesAdded) || !string.IsNullOrEmpty(rolesRemoved))
				{
					_systemEventService.LogRolesOrMenuEvent(sitting.Session.Login, SystemEventService.MenuChange, sharedFlowMenuConfiguration.Name, rolesAdded, rolesRemoved);
				}

				_menuConfigurationSource.InsertOrReplaceFlowMenuConfiguration(sharedFlowMenuConfiguration);
			}

			return Task.FromResult(new FlowServerResponse<bool?>(true));
		}

		public Task<FlowServerResponse<bool?>> RemoveMenuConfiguration(ServerSitting sitting, Guid menuConfigurationIdentifier)
		{
			// Removing an unknown identifier throws rather than returning false.
			var configuration = _menuConfigurationSource.GetFlowMenuConfiguration(menuConfigurationIdentifier);
			if (configuration == null)
			{
				throw new ArgumentException("Unable to find menu configuration.");
			}

			_menuConfigurationSource.DeleteFlowMenuConfiguration(configuration);
			return Task.FromResult(new FlowServerResponse<bool?>(true));
		}

		private void SetRolesToMenuStartItems(List<SharedDesignerMenuItem> items)
		{
			if (items == null)
			{
				return;
			}

			// Only items that wrap a workflow are filled in; other menu items are left unchanged.
			var workflowItems = items.Where(x => x.WorkflowItemOrNull != null);
			if (workflowItems == null)
			{
				return;
			}

			workflowItems.ForEach(x => SetRolesToMenuStartItem(x.WorkflowItemOrNull));
		}

		private void SetRolesToMenuStartItem(SharedFlowMenuWorkflowItem item)
		{
			Communication.DC.SharedDesignerWorkflowHeader headerOrNull = GetWorkflowHeaderOrNull(item.ServerObjectIdentifier);

			// With no active version, or no header for that version, the item's roles become null
			// and HasSwimlanes becomes false, replacing whatever the item held before.
			item.RolesWhichCanStartWorkflow = headerOrNull?.RolesWhichCanStartWorkflow;
			item.HasSwimlanes = headerOrNull?.HasSwimlanes ?? false;
		}

		private Communication.DC.SharedDesignerWorkflowHeader GetWorkflowHeaderOrNull(Guid identifier)
		{
			// Headers are looked up by the active version's identifier, not by the workflow
			// identifier itself.
			var version = _versionService.GetActiveVersionOrNull(identifier);
			if (version == null)
			{
				return null;
			}

			return _workflowSource.GetSharedWorkflowHeaderByVersionOrNull(version.VersionIdentifier);
		}
	}
}
