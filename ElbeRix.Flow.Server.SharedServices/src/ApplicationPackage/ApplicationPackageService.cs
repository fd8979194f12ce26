/*
 * Assembles application package views from the package source, the flow server object source and
 * the portal tabs service. GetApplicationPackageConfigurationOrNull loads one package and asks the
 * portal tabs service for its portal state. It fetches tab details only when that state is Alive,
 * and it replaces null collections with empty lists. The other methods pass folders and packages
 * through from the sources, or project packages onto their role trees.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration;
using ElbeRix.Flow.Communication.DC.Portal.Models;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.DC.ApplicationPackage;

namespace ElbeRix.Flow.Server.SharedServices.ApplicationPackage
{
	public class ApplicationPackageService : IApplicationPackageService
	{
		private readonly IApplicationPackageSource _applicationPackageSource;
		private readonly IFlowServerObjectSource _flowServerObjectSource;
		private readonly IApplicationPackagePortalTabsService _applicationPackagePortalTabsService;

		public ApplicationPackageService(IApplicationPackageSource applicationPackageSource, IFlowServerObjectSource flowServerObjectSource, IApplicationPackagePortalTabsService applicationPackagePortalTabsService)
		{
			_applicationPackageSource = applicationPackageSource;
			_flowServerObjectSource = flowServerObjectSource;
			_applicationPackagePortalTabsService = applicationPackagePortalTabsService;
		}
		
		public virtual SharedApplicationPackageConfiguration GetApplicationPackageConfigurationOrNull(ServerSitting sitting, Guid appPackageId)
		{
			var appPackage = _applicationPackageSource.GetApplicationPackageOrNull(appPackageId);
			
			// Returns null when no package with the identifier exists.
			if (appPackage == null) return null;

			var portalState = _applicationPackagePortalTabsService.GetPortalState(sitting, appPackage.PortalTabsCodes);
			// When the portal is not alive, tabs are never requested, so the configuration carries
			// an empty tab list next to the state that explains why. A null result from a live
			// portal also becomes an empty list.
			var portalTabs = portalState != SharedApplicationPackagePortalState.Alive
				? new List<TabBaseViewModel>()
				: _applicationPackagePortalTabsService.GetPortalTabs(sitting, appPackage.PortalTabsCodes) ?? new List<TabBaseViewModel>();
			// Null collections on the stored package become empty lists, so consumers of the
			// configuration can enumerate them without null checks.
			var roleGroups = appPackage.RoleGroups ?? new List<SharedRoleTree>();
			var connectorConfigurations = appPackage.ConnectorConfigurations ?? new List<SharedApplicationPackageConnector>();
			var properties = appPackage.Properties ?? new List<SharedCustomProperty>();

			return new SharedApplicationPackageConfiguration
			{
				Identifier = appPackage.Identifier,
				FolderIdentifier = appPackage.FolderIdentifier,
				Name = appPackage.Name,
				Title = appPackage.Title,
				RoleGroups = roleGroups, 
				ConnectorConfigurations = connectorConfigurations,
				Properties = properties,
				PortalTabs = portalTabs.ToList(),
				PortaleState = portalState,
				MetaData = appPackage.MetaData,
				Locked = appPackage.Locked,
			};
		}

		public virtual List<SharedFlowServerFolder> GetFlowServerFolders()
		{
			return _flowServerObjectSource.GetFlowServerFolders(false);
		}

		/// <summary>
		/// Produces one entry per package, in input order, with its identifier, its name and its
		/// role groups as stored.
		/// </summary>
		public List<SharedApplicationPackageRoleTrees> GetApplicationPackagesRoleTrees(
			List<ServerApplicationPackage> applicationPackages)
		{
			var sharedApplicationPackages = new List<SharedApplicationPackageRoleTrees>();
			foreach (var package in applicationPackages)
			{
				sharedApplicationPackages.Add(new SharedApplicationPackageRoleTrees
				{
					ApplicationPackageId = package.Identifier,
					ApplicationPackageName = package.Name,
					SharedRoleTrees = package.RoleGroups
				});
			}

			return sharedApplicationPackages;
		}

		public List<ServerApplicationPackage> GetApplicationPackageBasics()
		{
			return _applicationPackageSource.GetApplicationPackages();
		}
	}
}
