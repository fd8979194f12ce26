/*
 * Builds the menu part of an application package on export and writes it back on import.
 * ExportMenus collects every role path in the package's role trees, breadth-first. It then copies
 * each stored menu configuration whose folder belongs to the package into the package file. Each
 * copy keeps only the role names found in the package and only the items and categories tied to
 * flow server objects already in the file. ImportMenus inserts or replaces each menu the file
 * carries through the menu configuration source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.MenuConfiguration;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.DC.ApplicationPackage;

namespace ElbeRix.Flow.Server.SharedServices.ApplicationPackage
{
	public class ApplicationPackageMenuService : IApplicationPackageMenuService
	{
		private readonly IMenuConfigurationSource _menuConfigurationSource;

		public ApplicationPackageMenuService(IMenuConfigurationSource menuConfigurationSource)
		{
			_menuConfigurationSource = menuConfigurationSource;
		}
		
		public void ExportMenus(ServerApplicationPackageFile applicationPackageFile, ServerApplicationPackage appPackage)
		{
			List<Guid> appFoldersIds = applicationPackageFile.ServerFolders.Select(f => f.Identifier).ToList();
			
			// The queue is seeded with the top-level roles of each group, and children are
			// enqueued as each role is dequeued, so every role in the tree is visited level by
			// level; for example, role A with children B and C yields the paths A, B, C.
			var rolesQueue = new Queue<SharedRole>();
			foreach (SharedRoleTree sharedRoleGroup in appPackage.RoleGroups)
			{
				foreach (SharedRole role in sharedRoleGroup.Roles)
				{
					rolesQueue.Enqueue(role);
				}
			}

			List<string> completeRoleNames = new(); 
			while (rolesQueue.Count() > 0)
			{
				var role = rolesQueue.Dequeue();
				completeRoleNames.Add(role.Path);
				
				if (role.Children != null)
				{
					foreach (SharedRole subRole in role.Children)
					{
						rolesQueue.Enqueue(subRole);
					}
				}
			}

			foreach (SharedFlowMenuConfiguration conf in _menuConfigurationSource.GetFlowMenuConfigurations().Where(m =>  appFoldersIds.Contains(m.FolderIdentifier)))
			{
				// Menu role names that match no role path in the package are dropped.
				List<string> roleNames = conf.RoleNames.Where(menuRoleName => completeRoleNames.Contains(menuRoleName)).ToList();
				// A new configuration is built and stamped with the exporting package's
				// identifier. An item survives only if its object is already in
				// applicationPackageFile.FlowServerObjects when this runs.
				applicationPackageFile.Menus.Add(new SharedFlowMenuConfiguration
				{
					Identifier = conf.Identifier, 
					Name = conf.Name, 
					FolderIdentifier = conf.FolderIdentifier, 
					Priority = conf.Priority,
					Title = conf.Title, 
					RoleNames = !CollectionIsEmpty(roleNames) ? roleNames.ToList() : new List<string>(),
					RootItems = GetOnlyImportedItems(conf.RootItems, applicationPackageFile.FlowServerObjects), 
					Categories = GetOnlyImportedCategories(conf.Categories, applicationPackageFile.FlowServerObjects),
					ApplicationPackageId = applicationPackageFile.ServerApplicationPackage.Identifier,
					DontShowInPortal = conf.DontShowInPortal,
					DontShowInClient = conf.DontShowInClient
				});
			}
		}

		private static bool CollectionIsEmpty(IEnumerable<string> collection)
		{
			if (collection != null)
				return collection.Any(c => c == null);
			else
				return false;
		}


		public void ImportMenus(ServerApplicationPackageFile sharedApplicationPackageFile)
		{
			// A null file is ignored; otherwise menus are written one by one without filtering.
			if (sharedApplicationPackageFile == null) return;
			
			foreach (SharedFlowMenuConfiguration menu in sharedApplicationPackageFile.Menus)
			{
				_menuConfigurationSource.InsertOrReplaceFlowMenuConfiguration(menu);
			}
		}
		
		#region PrivateMethods

		/// <summary>
		/// A category is kept whole, with all of its items, when at least one of its items passes
		/// the item filter.
		/// </summary>
		private List<SharedFlowMenuCategory> GetOnlyImportedCategories(IEnumerable<SharedFlowMenuCategory> categories, List<ServerFlowObject> flowServerObjects)
		{
			List<SharedFlowMenuCategory> importedCategories = new ();
			foreach (SharedFlowMenuCategory category in categories)
			{
				if (GetOnlyImportedItems(category.Items, flowServerObjects).Any())
				{
					importedCategories.Add(category);
				}
			}

			return importedCategories;
		}
		
		/// <summary>
		/// An item is kept when it points to a workflow whose server object is in the list, or when
		/// it is an inbox configuration with at least one sieve for such an object. A null sequence
		/// gives an empty list.
		/// </summary>
		private static List<SharedDesignerMenuItem> GetOnlyImportedItems(IEnumerable<SharedDesignerMenuItem> items, List<ServerFlowObject> flowServerObjects)
		{
			List<SharedDesignerMenuItem> importedItems = new ();
			if (items == null)
			{
				return importedItems;
			}
			
			foreach (SharedDesignerMenuItem designerMenuItem in items)
			{
				if((AsWorkflowItemConnectedWithImportedFlowServerObject(designerMenuItem, 
					   flowServerObjects) ?? AsInboxConfigurationConnectedWithImportedFlowServerObject(designerMenuItem, 
					   flowServerObjects)) != null)
				{
					importedItems.Add(designerMenuItem);
				}
			}

			return importedItems;
		}

		private static SharedDesignerMenuItem AsWorkflowItemConnectedWithImportedFlowServerObject(SharedDesignerMenuItem designerMenuItem, List<ServerFlowObject> flowServerObjects)
		{
			if (designerMenuItem.WorkflowItemOrNull == null) return null;
			
			if (!flowServerObjects.Any(o => o.Identifier == designerMenuItem.WorkflowItemOrNull.ServerObjectIdentifier)) return null;
			
			return designerMenuItem;
		}

		/// <summary>
		/// When at least one sieve matches, the item's own Sieves list is replaced by the matching
		/// sieves, so the passed-in item is changed. This also happens when the item is reached
		/// through the category check.
		/// </summary>
		private static SharedDesignerMenuItem AsInboxConfigurationConnectedWithImportedFlowServerObject(SharedDesignerMenuItem designerMenuItem, IReadOnlyCollection<ServerFlowObject> flowServerObjects)
		{
			if (designerMenuItem.InboxConfigurationOrNull == null) return null;

			List<SharedInboxWorkflowSieve> filterdSieves = new List<SharedInboxWorkflowSieve>();
			foreach (SharedInboxWorkflowSieve sieve in designerMenuItem.InboxConfigurationOrNull.Sieves)
			{
				if (flowServerObjects.Any(o => o.Identifier == sieve.WorkflowIdentity))
				{
					filterdSieves.Add(sieve);
				}
			}

			if (!filterdSieves.Any()) return null;
			
			designerMenuItem.InboxConfigurationOrNull.Sieves = filterdSieves;
			
			return designerMenuItem;
		}
		#endregion
	}
}
