using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Extensions;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Framework.Util;
using System.Linq;
using ElbeRix.Flow.Communication.DC;

namespace ElbeRix.Flow.Server.SharedServices
{
	public class UserService : IUserService
	{
		private readonly IUserSource _userSource;
		private readonly IServerLicenseService _serverLicenseService;
		private readonly IApplicationPackageSource _applicationPackageSource;

		public UserService(IUserSource userSource, IApplicationPackageSource applicationPackageSource, IServerLicenseService serverLicenseService)
		{
			_userSource = userSource;
			_serverLicenseService = serverLicenseService;
			_applicationPackageSource = applicationPackageSource;
		}

		public ServerUser Get(string login)
		{
			var user = GetOrNull(login);

			if (user == null)
			{
				throw new ArgumentException("Unknown user: " + login);
			}

			return user;
		}

		/// <summary>
		/// Logins are matched case-insensitively by upper-casing them before lookup, so "abc" and
		/// "ABC" resolve to the same user. Null or empty input throws.
		/// </summary>
		public ServerUser? GetOrNull(string? login)
		{
			if (string.IsNullOrEmpty(login))
			{
				throw new ArgumentNullException(nameof(login));
			}

			var unified = login.ToUpperInvariant();

			return _userSource.GetUserOrNull(unified);
		}

		public IEnumerable<ServerUser> GetUsersByRoles(IEnumerable<string> roles)
		{
			return _userSource.GetUsersByRoles(roles);
		}

		/// <summary>
		/// Order matters here. Package roles are added to the explicit roles and package role
		/// groups to the environment trees, and only then is inheritance expanded across all trees.
		/// </summary>
		public IEnumerable<string?> GetAllRoles(ServerUser? user)
		{
			var roleTrees = GetEnvironmentRoleTrees();
			var roles = GetEnvironmentRoles(user);
			GetApplicationPackageRoles(roles, user);
			GetApplicationPackageRoleTrees(roleTrees);

			// Each tree returns the roles it implies from the explicit set, so a path can appear
			// more than once when several trees match.
			return roleTrees
				.SelectMany(t => t.GetInheritedRoles(roles))
				.Select(r => r.Path);
		}

		public List<SharedRoleTree> GetEnvironmentRoleTrees()
		{
			return _userSource.GetRoleTrees();
		}

		public List<string> GetEnvironmentRoles(ServerUser? user)
		{
			// A null user throws NullReferenceException here despite the nullable parameter.
			return _userSource.GetExplicitRoles(user.Login);
		}

		public List<string> GetEnvironmentRoles(string login)
		{
			return _userSource.GetExplicitRoles(login);
		}

		public SharedUserOptions? GetUserOptions(string? login)
		{
			return _userSource.GetUserOptions(login);
		}

		public IEnumerable<SharedConnectorUserSettings> GetConnectorUserSettings(string? login)
		{
			return _userSource.GetConnectorUserSettings(login);
		}

		public void StoreOrUpdateUser(ServerUser? user)
		{
			_userSource.StoreOrUpdateUser(user);
		}

		/// <inheritdoc />
		public bool ClearAdUsers(IEnumerable<string> logins)
		{
			// Always reports true. Failures show up only as exceptions thrown from the source.
			_userSource.ClearAdUsers(logins);
			return true;
		}

		/// <summary>
		/// Found the roles that the user has, based on if the application package it uses.
		/// </summary>
		/// <param name="roles">List of the current roles the user has (user based roles)</param>
		/// <param name="user">The connected user</param>
		public void GetApplicationPackageRoles(List<string> roles, ServerUser? user)
		{
			// Only the leaf roles of each package role tree are added, using their full paths. The
			// list passed in is changed in place.
			roles.AddRange(_applicationPackageSource.GetApplicationPackageUserRolesByUser(user.Login)
				.SelectMany(app => app.UserRoles)
				.SelectMany(rt => rt.Roles)
				.SelectLeafs(r => r.Children)
				.Select(x => x.Path));
		}

		/// <summary>
		/// Call this method if a new group of roles, associated to an application package, must appear in User administration,
		/// added to the already existing environment roles. The parameter trees will then be populated by the roles associated to an application package. 
		/// </summary>
		/// <param name="trees">the environment roles to use in user admina. Will be populated if any application package has roles</param>
		public void GetApplicationPackageRoleTrees(List<SharedRoleTree> trees)
		{
			// Packages without role groups are skipped. Any groups found are appended to the
			// caller's list.
			trees.AddRange(_applicationPackageSource
				.GetApplicationPackages()
				.Where(app => app.RoleGroups != null)
				.SelectMany(app => app.RoleGroups));
		}

		/// <summary>
		/// The checks run in order: no user is denied, an empty package id is always allowed,
		/// admins are always allowed, and otherwise only application-package users with a licensed
		/// app id are allowed.
		/// </summary>
		public virtual bool IsAllowedToWorkWithApplicationPackage(ServerUser? user, Guid applicationPackageIdOrEmpty)
		{
			if (user == null) return false;
			if (applicationPackageIdOrEmpty == Guid.Empty) return true;
			if (user.Type == SharedUserType.Admin) return true;
			if (user.Type != SharedUserType.ApplicationPackage) return false;
			 
			return _serverLicenseService.GetLicensedAppsIds().Any(licenseAppId => licenseAppId == applicationPackageIdOrEmpty);
		}
	}
}
