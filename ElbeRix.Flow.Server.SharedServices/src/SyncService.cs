/*
 * Synchronizes stored user profiles with users fetched from a directory sync source, and stores
 * and reads the LDAP, Azure and per-group sync configuration. Sync drives a run. It splits stored
 * users into non-synced ones and ones already synced from this source, then pulls directory users
 * for each group config and clears stored synced users who are no longer present. It then builds
 * one context per login, saves new or changed profiles, runs each group's script, assigns group
 * roles and deactivates the logins the license validator returns. The per-config passes share the
 * GetSyncedUsers filter, which skips logins owned by stored non-synced users, and they share one
 * context dictionary keyed by login ignoring case. Secrets leave as a ten-space mask, and a save
 * that returns that mask keeps the stored secret.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using ElbeRix.Flow.ApiConnector.AssemblyApi;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Scripting;
using ElbeRix.Flow.Server.SharedServices.ADSync;
using ElbeRix.Flow.Server.SharedServices.Licensing;
using ElbeRix.Framework.Serialization;
using ElbeRix.Cryptography;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Server.SharedServices
{
	public class SyncService : ISyncService
	{
		private readonly IUserSource _userSource;
		private readonly IAdSyncSource _adSyncSource;
		private readonly IAdSyncerFactory _adSyncerFactory;
		private readonly ILogger _logger;
		/// <summary>
		/// May be null: both config savers call Restart through a null-conditional.
		/// </summary>
		private readonly IJobRunner _jobRunner;
		private readonly ITimeProvider _timeProvider;
		private readonly ILicenseValidator _licenseValidator;

		public SyncService(IUserSource userSource, IAdSyncSource adSyncSource, IAdSyncerFactory adSyncerFactory, ILogger logger, IJobRunner jobRunner, ITimeProvider timeProvider, ILicenseValidator licenseValidator)
		{
			_userSource = userSource;
			_adSyncSource = adSyncSource;
			_adSyncerFactory = adSyncerFactory;
			_logger = logger;
			_jobRunner = jobRunner;
			_timeProvider = timeProvider;
			_licenseValidator = licenseValidator;
		}

		/// <summary>
		/// Returns false without touching any user when the syncer reports a bad configuration, and
		/// true after a full run; the timestamp is only written on the true path.
		/// </summary>
		public async Task<bool> Sync(SharedSyncSource syncSource)
		{
			if (syncSource == SharedSyncSource.None)
				throw new ArgumentException("Can not sync with none as sync source");

			_logger.LogInformation("Sync started");

			var adSyncer = _adSyncerFactory.GetAdSyncer(syncSource);
			if (!adSyncer.OkConfig())
				return false;

			var configs = _adSyncSource.GetConfigs(syncSource);
			var storedUsers = _userSource.GetUserProfiles();
			// Non-synced users of any source are collected here, while the next list keeps only
			// synced users of this source, so synced users of other sources are never removed or
			// updated by this run.
			var oldUnsyncedUsers = storedUsers.Where(p => !p.AdSynced).ToList();
			var oldAdUsers = storedUsers.Where(p => p.AdSynced && p.SyncSource.Equals(syncSource)).ToList();
			var adUsers = new Dictionary<ServerAdSyncConfig, AdSyncUserBase[]>();
			foreach (var config in configs)
			{
				_logger.LogInformation("Getting AD users for {ConfigGroup}", config.Group);
				adUsers[config] =
					(
					await adSyncer.GetUsers(
						config.Group,
						config.ExcludeDisabledUsers,
						config.AdSyncOptions)
					).ToArray();
				_logger.LogInformation("AD users found {Length}", adUsers[config].Length);
			}
			// A directory user found by several group configs is counted once here, by account
			// name, but still appears under every config in adUsers for the script and role
			// passes.
			var newAdUsers = adUsers.SelectMany(c => c.Value).Distinct(u => u.AccountName).ToArray();
			// A stored synced login is removed when no fetched user has a matching FlowLogin,
			// ignoring case; for example, a stored "JDoe" survives if the directory returns
			// "jdoe".
			var loginsToRemove = oldAdUsers.Where(u => !newAdUsers.Any(usr => u.Login.Equals(usr.FlowLogin, StringComparison.InvariantCultureIgnoreCase)))
				.Select(u => u.Login).ToArray();
			_logger.LogInformation("Old users not synced: {Count}", oldUnsyncedUsers.Count);
			_logger.LogInformation("Old users synced: {Count}", oldAdUsers.Count);
			_logger.LogInformation("AD users to handle: {Length}", newAdUsers.Length);
			_logger.LogInformation("Old users that should be removed: {Length}",
				loginsToRemove.Length);

			_userSource.ClearAdUsers(loginsToRemove);
			_logger.LogDebug("Old users removed");

			// Stored synced users that survive the removal; the license callback and the role pass
			// use this list, so removed users are neither counted nor given roles.
			var oldAdUsersExRemoved = oldAdUsers.Where(u => !loginsToRemove.Contains(u.Login)).ToList();

			var userContextLicenseValidator = new UserContextLicenseValidatorWrapper(
				_licenseValidator.IsUserActivationChangeValid,
				_licenseValidator.IsUserTypeChangeValid,
				_licenseValidator.IsUserAccessLevelChangeValid,
				() => oldUnsyncedUsers.Union(oldAdUsersExRemoved).Distinct(u => u.Login).ToList()
			);

			var userContexts = CalculateAdSyncUserContexts(
				adUsers, oldUnsyncedUsers, oldAdUsers, adSyncer, userContextLicenseValidator);
			// Profiles are saved before the scripts run, so each script sees the stored state of
			// new users as well as updated ones.
			UpdateUsers(userContexts);

			await ExecuteScripts(adUsers, oldUnsyncedUsers, userContexts);
			UpdateRoles(adUsers, oldUnsyncedUsers, oldAdUsersExRemoved);

			// Validate license constraints
			_logger.LogDebug("Validating license constraints");
			// Deactivation runs last so the license check sees the profiles after the scripts and
			// role updates; only the deactivated profiles are saved again.
			var loginsToDeactivate = _licenseValidator.GetLoginsToDeactivateInOrderToComplyWithLicense(userContexts.Select(kvp => kvp.Value).ToList(), oldUnsyncedUsers).ToList();
			loginsToDeactivate.ForEach(login =>
			{
				_logger.LogDebug("Deactivating '{Login}'", login);
				// The returned logins are looked up in the context dictionary, which ignores case.
				userContexts[login].Profile.Active = false;
			});

			var deactivatedUsers = loginsToDeactivate.Select(l => userContexts[l].Profile).ToList();
			// Save updated users - e.g. deactivated users.
			if (deactivatedUsers.Any())
				_userSource.SaveUserProfiles(deactivatedUsers, true);

			_logger.LogInformation("Sync completed");
			UpdateTimeStamp(syncSource);

			return true;
		}

		/// <summary>
		/// Builds at most one context per login across all configs. The first config that yields a
		/// login wins, and later duplicates are skipped by the ContainsKey check. Because the
		/// dictionary ignores case, "JDoe" and "jdoe" share one context.
		/// </summary>
		private Dictionary<string, AdSyncUserContext> CalculateAdSyncUserContexts(
			Dictionary<ServerAdSyncConfig, AdSyncUserBase[]> adUsers,
			IReadOnlyCollection<ServerUser> storedUnSyncedUsers,
			IReadOnlyCollection<ServerUser> storedAdUsers,
			IAdSyncer adSyncer,
			UserContextLicenseValidatorWrapper userContextLicenseValidator)
		{
			var userContexts = new Dictionary<string, AdSyncUserContext>(StringComparer.InvariantCultureIgnoreCase);
			foreach (var config in adUsers)
			{
				GetSyncedUsers(config.Value, storedUnSyncedUsers)
					.ForEach(
					user =>
					{
						if (userContexts.ContainsKey(user.FlowLogin))
							return;

						_logger.LogDebug("Prepare sync of user: {UserFlowLogin}", user.FlowLogin);
						var storedUser = storedAdUsers.FirstOrDefault(u =>
							u.Login.Equals(user.FlowLogin, StringComparison.InvariantCultureIgnoreCase)
						);
						// A stored AD user is matched ignoring case, like the removal and
						// unsynced checks.
						var serverUser = storedUser ?? new ServerUser(user.FlowLogin) { CreationDate = DateTime.Now };
						// The sync source is set on both reused and new profiles, so every context
						// profile is tagged with the syncer's source.
						serverUser.SyncSource = adSyncer.GetSyncSource();
						// The third argument marks the context as a new user when no stored synced
						// user matched; UpdateUsers relies on that flag to save it.
						userContexts.Add(
							user.FlowLogin,
							new AdSyncUserContext(
								user,
								serverUser,
								storedUser == null,
								userContextLicenseValidator
							)
						);
					}
				);
			}

			return userContexts;
		}

		/// <summary>
		/// Saves only profiles whose context flags them as new or updated, so unchanged synced
		/// users cause no write.
		/// </summary>
		private void UpdateUsers(Dictionary<string, AdSyncUserContext> adSyncUserContexts)
		{
			var newOrUpdatedUsers = new List<ServerUser>();
			foreach (var context in adSyncUserContexts)
				if (context.Value.NewUser || context.Value.UpdatedUser)
					newOrUpdatedUsers.Add(context.Value.Profile);

			_logger.LogDebug("Saving users - count: {Count}", newOrUpdatedUsers.Count);
			_userSource.SaveUserProfiles(newOrUpdatedUsers, true);
		}

		/// <summary>
		/// Configs with an empty script are skipped. For every other config, the script runs once
		/// per synced user in that config, so a user found by two scripted configs is run and saved
		/// twice.
		/// </summary>
		private async ValueTask ExecuteScripts(
			Dictionary<ServerAdSyncConfig, AdSyncUserBase[]> adUsers,
			IReadOnlyCollection<ServerUser> storedUnSyncedUsers,
			IReadOnlyDictionary<string, AdSyncUserContext> adSyncUserContexts)
		{
			foreach (var kvp in adUsers)
			{
				var config = kvp.Key;
				// The same filter over the same adUsers was used to build the contexts, so every
				// FlowLogin here has an entry in adSyncUserContexts.
				var users = GetSyncedUsers(kvp.Value, storedUnSyncedUsers);

				if (string.IsNullOrEmpty(config.Script))
					continue;

				var userContexts = new List<AdSyncUserContext>();
				// The appended return gives every script a final statement, whatever the
				// configured text ends with.
				var program = new FlowScriptProgram(
					config.Script + "\nreturn 0;",
					new FlowScriptContext(FlowScriptContext.LatestVersion)
				);

				_logger.LogDebug("Execute config script for users: {UsersCount}", users.Count);

				await users.ForEachAsyncValueTask(async user =>
					{
						var context = adSyncUserContexts[user.FlowLogin];

						var ts = new TrinketDictionary();
						// The profile is handed to the script as an in-memory trinket under the
						// name "Profile"; AdSyncScriptingFunctions works on the shared context
						// itself.
						var profile = DLLConverter.ConvertToTrinket(
							typeof(ServerUser),
							context.Profile,
							new InMemoryTreasurer(),
							TableTrinketFactory.StoreInMemoryFactory()
						);
						ts.Add("Profile", profile);

						await program.Execute(
							ts,
							scope =>
							{
								new AdSyncScriptingFunctions(context).AddToScope(scope);
							}
						);
						userContexts.Add(context);
					}
				);

				_logger.LogDebug("Saving config script to all users - count: {UsersCount}", users.Count);
				_userSource.SaveUserProfiles(userContexts.Select(x => x.Profile), true);

				_logger.LogDebug("Get old props and conns of users - count: {Count}", users.Select(x => x.FlowLogin).Count());
				// Both lookups are indexed by each context's login below, so they must return an
				// entry for every login passed in.
				var oldprops = _userSource.GetCustomUsersProperties(
					userContexts.Select(x => x.Profile.Login)
				);
				var oldconns = _userSource.GetConnectorUsersSettings(
					userContexts.Select(x => x.Profile.Login)
				);

				List <SharedCustomUserProperty> newprops = new List<SharedCustomUserProperty>();
				List<SharedConnectorUserSettings> newconns = new List<SharedConnectorUserSettings>();
				_logger.LogDebug("Prepare update of old props & conns for users in group: {ConfigGroup}", config.Group);
				userContexts.ForEach(context =>
				{
					// prepare all properties
					SaveUserProperties(context, newprops, oldprops[context.Profile.Login]);
					// and all connector settings
					SaveConnectorUserSettings(context, newconns, oldconns[context.Profile.Login]);
				});

				// Saving all Custom User Properties
				_logger.LogDebug("Saving all custom user properties");
				_userSource.SaveCustomUserProperties(newprops);

				// And do the same with the connector user settings
				_logger.LogDebug("Saving all connect user settings");
				_userSource.SaveConnectorUserSettings(newconns);
			}
		}

		/// <summary>
		/// Builds the role map passed to SetRoles. Each surviving stored synced user starts with an
		/// empty list, and each synced directory user gets one role per config that returned it.
		/// For example, a user found by two configs receives both role paths.
		/// </summary>
		private void UpdateRoles(
			Dictionary<ServerAdSyncConfig, AdSyncUserBase[]> adUsers,
			List<ServerUser> storedUnSyncedUsers,
			List<ServerUser> storedAdUsersExceptRemoved
		)
		{
			// Add default role to all known AD users
			var rolesToAdd = new Dictionary<string, List<SharedRole>>(StringComparer.InvariantCultureIgnoreCase);
			foreach (var storedUser in storedAdUsersExceptRemoved)
				rolesToAdd[storedUser.Login] = new List<SharedRole>();

			// Add the role for this config to all unsynced and synced users
			foreach (var kvp in adUsers)
			{
				var config = kvp.Key;

				GetSyncedUsers(kvp.Value, storedUnSyncedUsers).ForEach(user =>
				{
					if (!rolesToAdd.ContainsKey(user.FlowLogin))
						rolesToAdd[user.FlowLogin] = new List<SharedRole>();

					var role = new SharedRole { Path = config.RolePath };
					rolesToAdd[user.FlowLogin].Add(role);
				});
			}

			_logger.LogDebug("Adding roles to the synced users");
			_userSource.SetRoles(rolesToAdd);
		}

		/// <summary>
		/// Drops directory users whose FlowLogin matches a stored non-synced login, ignoring case,
		/// so a stored "admin" keeps a directory user "Admin" out of every pass.
		/// </summary>
		private static List<AdSyncUserBase> GetSyncedUsers(
			IEnumerable<AdSyncUserBase> adSyncUsers,
			IReadOnlyCollection<ServerUser> storedUnSyncedUsers
		)
			=> adSyncUsers
				.Where(
					x => !storedUnSyncedUsers.Any(
						u => u.Login.Equals(x.FlowLogin, StringComparison.InvariantCultureIgnoreCase)
					)
				)
				.ToList();

		/// <summary>
		/// Reuses a stored property when its name matches exactly, case included, and otherwise
		/// creates one for the login; every property in the context ends up in the list with its
		/// value as a string.
		/// </summary>
		private void SaveUserProperties(AdSyncUserContext userContext,
										List<SharedCustomUserProperty> props,
										IList<SharedCustomUserProperty> oldProps)
		{
			var newUserProps = new List<SharedCustomUserProperty>();
			foreach (var propertyTrinket in userContext.UserProperties)
			{
				var prop = oldProps.FirstOrDefault(p => p.Name == propertyTrinket.Key)
					?? new SharedCustomUserProperty
					{
						Login = userContext.Profile.Login,
						Name = propertyTrinket.Key,
					};
				prop.Value = propertyTrinket.Value.ToNativeType().ToString();
				newUserProps.Add(prop);
			}

			props.AddRange(newUserProps);
		}

		private void SaveConnectorUserSettings(AdSyncUserContext userContext,
											   List<SharedConnectorUserSettings> conns,
											   IList<SharedConnectorUserSettings> oldConns)
		{
			var newUserConns = new List<SharedConnectorUserSettings>();
			// Each entry maps a connector instance to a pair: Key holds the username trinket and
			// Value the password trinket.
			foreach (var connTrinketKvp in
				userContext.ConnectorProperties)
			{
				var prop = oldConns.FirstOrDefault(c => c.ConnectorInstance == connTrinketKvp.Key)
					?? new SharedConnectorUserSettings
					{
						Login = userContext.Profile.Login,
						ConnectorInstance = connTrinketKvp.Key
					};

				prop.Username = connTrinketKvp.Value.Key.ToNativeType().ToString();
				// An empty password is stored as an empty string; any other value is AES-encrypted
				// with the shared service secret that GetAdLdapConfigForContext uses to decrypt.
				prop.PasswordEncrypted = string.IsNullOrEmpty(connTrinketKvp.Value.Value.ToNativeType().ToString())
					? string.Empty
					: Crypto.EncryptStringAES(
						connTrinketKvp.Value.Value.ToNativeType().ToString(),
						Crypto.GetSharedSecret(
							Crypto.SharedSecret.ServiceCenter
						)
					);

				newUserConns.Add(prop);
			}

			conns.AddRange(newUserConns);
		}

		/// <summary>Save LDAP configuration.
		/// When <see cref="SharedAdLdapConfig.Password"/> has the mask value of 10 spaces,
		/// then the stored password will be preserved;
		/// otherwise, the password will be saved.
		/// </summary>
		public bool? SaveAdLdapConfig(SharedAdLdapConfig sharedAdLdapConfig)
		{
			var serverAdLdapConfig = ServerAdLdapConfig.ToServer(sharedAdLdapConfig);
			var oldServerAdLdapConfig = _adSyncSource.GetAdLdapConfigOrNull();

			// A first save returns at once and does not restart the job runner; the mask check
			// applies only when a stored config exists.
			if (oldServerAdLdapConfig == null)
				return _adSyncSource.SaveLdapConfig(serverAdLdapConfig);

			// Masked password means that the user hasn't changed it - keep what we have.
			if (serverAdLdapConfig.Password == new string(' ', 10))
			{
				serverAdLdapConfig.Password = oldServerAdLdapConfig.Password;
			}

			var r = _adSyncSource.SaveLdapConfig(serverAdLdapConfig);
			// The job runner restarts only after a save that replaces an existing config.
			_jobRunner?.Restart();
			return r;
		}

		public SharedAdLdapConfig GetAdLdapConfig()
		{
			var serverAdLdapConfig = _adSyncSource.GetAdLdapConfigOrNull();
			if (serverAdLdapConfig == null)
			{
				return new SharedAdLdapConfig(false, 0, 0, "");
			}
			var result = serverAdLdapConfig.ToShared();
			// A stored password becomes the ten-space mask, which SaveAdLdapConfig turns back into
			// the stored value, so reading and saving the config unchanged keeps the password.
			result.Password = string.IsNullOrWhiteSpace(result.Password) ? string.Empty : new string(' ', 10);
			return result;
		}

		/// <summary>
		/// Returns the config with its password decrypted for use in a connection, or an all-empty
		/// config with flags and numbers at zero when none is stored.
		/// </summary>
		public ServerAdLdapConfig GetAdLdapConfigForContext()
		{
			var serverAdLdapConfig = _adSyncSource.GetAdLdapConfigOrNull();
			if (serverAdLdapConfig == null)
			{
				return new ServerAdLdapConfig(string.Empty, string.Empty, string.Empty, false, 0, 0, string.Empty);
			}

			if (!string.IsNullOrEmpty(serverAdLdapConfig.Password))
			{
				var encryptionKey = Crypto.GetSharedSecret(Crypto.SharedSecret.ServiceCenter);
				serverAdLdapConfig.Password = Crypto.DecryptStringAES(serverAdLdapConfig.Password, encryptionKey);
			}
			return serverAdLdapConfig;
		}

		public bool? SaveAdAzureConfig(SharedAdAzureConfig sharedAdAzureConfig)
		{
			var serverAdLdapConfig = ServerAdAzureConfig.ToServer(sharedAdAzureConfig);
			var oldServerAdLdapConfig = _adSyncSource.GetAdAzureConfigOrNull();

			// Mirrors SaveAdLdapConfig for the application secret: a first save skips the restart,
			// and a later save restarts the job runner if one is present.
			if (oldServerAdLdapConfig == null)
				return _adSyncSource.SaveAzureConfig(serverAdLdapConfig);

			// Masked secret means that the user hasn't changed it - keep what we have.
			if (serverAdLdapConfig.ApplicationSecret == new string(' ', 10))
			{
				serverAdLdapConfig.ApplicationSecret = oldServerAdLdapConfig.ApplicationSecret;
			}

			var r = _adSyncSource.SaveAzureConfig(serverAdLdapConfig);
			_jobRunner?.Restart();
			return r;
		}

		public SharedAdAzureConfig GetAdAzureConfig()
		{
			var serverAdAzureConfig = _adSyncSource.GetAdAzureConfigOrNull();
			if (serverAdAzureConfig == null)
			{
				return new SharedAdAzureConfig(false, 0, 0, "");
			}
			var result = serverAdAzureConfig.ToShared();
			// The secret is masked the same way as the LDAP password, so an unchanged round trip
			// keeps it.
			result.ApplicationSecret = string.IsNullOrWhiteSpace(result.ApplicationSecret) ? string.Empty : new string(' ', 10);
			return result;
		}

		public bool TimeToRun(DateTime dateTime, SharedSyncSourceBase config)
		{
			// The window opens at the planned time and lasts 30 minutes, exclusive at both ends.
			// For example, SyncHour 2 and SyncMinute 15 give 02:15, so 02:20 is true, while 02:15
			// and 02:45 are false. The result is also false whenever ScheduleSync is off.
			var planned = TimeSpan.FromHours(config.SyncHour)
				.Add(TimeSpan.FromMinutes(config.SyncMinute));

			return dateTime.TimeOfDay > planned &&
					dateTime.TimeOfDay < planned.Add(TimeSpan.FromMinutes(30)) &&
					config.ScheduleSync;
		}

		public void UpdateTimeStamp(SharedSyncSource sharedSyncSource)
		{
			// The timestamp is stored as text formatted with the current UI culture, so its layout
			// depends on the culture of the thread that runs the sync.
			var timestamp = _timeProvider.Now().ToString(CultureInfo.CurrentUICulture);
			_adSyncSource.SaveTimestamp(sharedSyncSource, timestamp);
		}

		public List<SharedAdSyncConfig> GetAdSyncConfigs(SharedSyncSource sharedSyncSource)
		{
			return _adSyncSource.GetConfigs(sharedSyncSource).Select(c => c.ToShared()).ToList();
		}

		public bool? SaveAdSyncConfigs(SharedSyncSource sharedSyncSource, IEnumerable<SharedAdSyncConfig> configs)
		{
			return _adSyncSource.SaveConfigs(sharedSyncSource, configs.Select(ServerAdSyncConfig.ToServer));
		}

		public async Task<IEnumerable<SharedActiveDirectoryGroups>> GetActiveDirectoryGroups(SharedSyncSource syncSource)
		{
			// Group listing goes straight to the syncer for the source, without the OkConfig check
			// that Sync performs.
			var adSyncer = _adSyncerFactory.GetAdSyncer(syncSource);
			return await adSyncer.GetDirectoryGroups();
		}
	}
}
