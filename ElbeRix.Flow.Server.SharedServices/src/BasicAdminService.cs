/*
 * Implements the server-side administration service for user profiles, sessions, role trees,
 * custom properties, external providers and connector configuration, mostly by delegating to the
 * injected data sources and services. Saving or deleting a user can end that user's sittings and
 * sessions, and these changes are logged as system events. A change to a configuration bound to a
 * connector service is first sent to that service through a design session, with password fields
 * decrypted for the trip and afterwards replaced by an encrypted placeholder before the local
 * save. Several connector calls accept either a connector id or a connector service id, fall back
 * from one to the other, and need the service to be registered with
 * SynchronizationServiceProvider. Role trees and custom properties are also offered grouped per
 * application package, with the environment scope stored under fixed GUID keys.
 */
using Elberix.Connector.Shared;
using Elberix.Connector.Shared.Configuration;
using Elberix.Connector.Shared.Misc;
using Elberix.Connector.Shared.Misc.Model;
using Elberix.Connector.Shared.Misc.Requests;
using Elberix.Connector.Shared.Misc.Responses;
using ElbeRix.Cryptography;
using ElbeRix.Framework.Diagnostic.Log;
using ElbeRix.Framework.Json;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration;
using ElbeRix.Flow.Communication.DC.Extensions;
using ElbeRix.Flow.Connector;
using ElbeRix.Flow.Connector.Info;
using ElbeRix.Flow.Client;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.DC.ApplicationPackage;
using ElbeRix.Flow.Server.Services;
using ElbeRix.Flow.Server.SharedServices.ApplicationPackage;
using ElbeRix.Flow.Server.SharedServices.ConnectorService;
using ElbeRix.Flow.Server.SharedServices.Licensing;
using ElbeRix.Framework;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC;

namespace ElbeRix.Flow.Server.SharedServices
{
  /// <summary>
  /// Basic implementation of <see cref="IBasicAdminService"/>.
  /// </summary>
  public class BasicAdminService : IBasicAdminService
  {
    /// <summary>
    /// Marker value compared against password-field values: a value equal to it passes through
    /// without decryption, and TryEncryptPasswordField stores its encrypted form in place of any
    /// filled password.
    /// </summary>
    private const string HiddenPasswordRequirement = "FD7BA789-4D47-434B-8BF1-7100F3164298";

    private readonly IEventRegistrerService _eventRegistrerService;

    private readonly INcLogger _ncLogger;

    private readonly IUserSource _userSource;

    private readonly ISessionSource _sessionSource;

    private readonly IConnectorSource _connectorSource;

    private readonly IExternalProviderSource _externalProviderSource;

    private readonly IFlowServerObjectSource _flowServerObjectSource;

    private readonly IApplicationPackageSource _applicationPackageSource;

    private readonly IApplicationPackageService _applicationPackageService;

    private readonly Flow.Connector.Info.IXmlConnectorInfoProvider _xmlConnectorInfoProvider;

    private readonly IServerLicenseService _serverLicenseService;

    private readonly ISystemEventService _systemEventService;

    private readonly Licensing.ILicenseValidator _licenseValidator;

    private readonly IRoleTreeService _roleTreeService;

    private readonly IApplicationPackageUserDetailsService _applicationPackageUserDetailsService;

    /// <summary>
    /// Initializes a new instance of the <see cref="BasicAdminService"/> class.
    /// </summary>
    /// <param name="ncLogger">The logger.</param>
    /// <param name="userSource">
    /// The user source.
    ///
    /// The service <see cref="IUserSource"/> is used to access user profile objects.
    /// </param>
    /// <param name="sessionSource">
    /// The session source.
    ///
    /// The service <see cref="ISessionSource"/> is used to access session objects.
    /// </param>
    /// <param name="connectorSource">
    /// The connector source.
    ///
    /// The service <see cref="IConnectorSource"/> is used to access connector configuration.
    /// </param>
    /// <param name="externalProviderSource">
    /// The external provider information source.
    ///
    /// The service <see cref="IExternalProviderSource"/> is used to access external providers.
    /// </param>
    /// <param name="flowServerObjectSource">
    /// The flow server object source.
    ///
    /// The service <see cref="IFlowServerObjectSource"/> is used to access the repository of flow server objects.
    /// </param>
    /// <param name="applicationPackageSource">ApplicationPackageSource.</param>
    /// <param name="xmlConnectorInfoProvider">
    /// The XML connector info provider.
    ///
    /// The service <see cref="IXmlConnectorInfoProvider"/> is used to access connector information.
    /// </param>
    /// <param name="eventRegistrerService">
    /// The event registrer service.
    ///
    /// The service <see cref="IEventRegistrerService"/> is used to register user changes i.e created, deleted.
    /// </param>
    /// <param name="systemEventService">
    /// The system event registrer service.
    ///
    /// The service <see cref="ISystemEventService"/> is used to register user changes i.e created, deleted.
    /// </param>
    /// <param name="applicationPackageService">ApplicationPackageService.</param>
    /// <param name="serverLicenseService">The server license service.</param>
    /// <param name="applicationPackageUserDetailsService">ApplicationPackageUserDetailsService.</param>
    /// <param name="licenseValidator">Validator for license tags and license parameters.</param>
    /// <param name="roleTreeService">IRoleTreeService.</param>
    public BasicAdminService(INcLogger ncLogger, IUserSource userSource, ISessionSource sessionSource, IConnectorSource connectorSource, IExternalProviderSource externalProviderSource, IFlowServerObjectSource flowServerObjectSource, IApplicationPackageSource applicationPackageSource, Flow.Connector.Info.IXmlConnectorInfoProvider xmlConnectorInfoProvider, IEventRegistrerService eventRegistrerService, ISystemEventService systemEventService, IApplicationPackageService applicationPackageService, IServerLicenseService serverLicenseService, IApplicationPackageUserDetailsService applicationPackageUserDetailsService, ILicenseValidator licenseValidator, IRoleTreeService roleTreeService)
    {
      // Each injected dependency is kept as given for the lifetime of the service.
      _ncLogger = ncLogger;
      _userSource = userSource;
      _sessionSource = sessionSource;
      _connectorSource = connectorSource;
      _externalProviderSource = externalProviderSource;
      _flowServerObjectSource = flowServerObjectSource;
      _applicationPackageSource = applicationPackageSource;
      _applicationPackageService = applicationPackageService;
      _applicationPackageUserDetailsService = applicationPackageUserDetailsService;
      _eventRegistrerService = eventRegistrerService;
      _xmlConnectorInfoProvider = xmlConnectorInfoProvider;
      _systemEventService = systemEventService;
      _serverLicenseService = serverLicenseService;
      _licenseValidator = licenseValidator;
      _roleTreeService = roleTreeService;
    }

    /// <inheritdoc />
    public IEnumerable<SharedUserProfile> GetUserProfiles()
    {
      // The conversion to the shared model is deferred until the caller enumerates the result.
      return _userSource.GetUserProfiles().Select(x => x.ToSharedUserProfile());
    }

    /// <inheritdoc />
    public SharedUserProfile GetUserProfileOrNullWithId(string login)
    {
      // Returns null when no user has this login, because the null-conditional skips the
      // conversion.
      return _userSource.GetUserOrNull(login)?.ToSharedUserProfile();
    }

    /// <inheritdoc />
    public IEnumerable<SharedPublicUserInformation> GetPublicUserInformation()
    {
      // Projects every user, active or not, to login, active flag, e-mail and full name only; an
      // empty source gives an empty list.
      var publicUserInformation = new List<SharedPublicUserInformation>();

      foreach (var user in _userSource.GetUserProfiles())
      {
        publicUserInformation.Add(new SharedPublicUserInformation
        {
          UserId = user.Login,
          Active = user.Active,
          Email = user.Email,
          Name = user.FullName
        });
      }

      return publicUserInformation;
    }

    /// <inheritdoc />
    public bool SaveUserProfile(SharedUserProfile profile, ServerSitting serverSitting)
    {
      var existingUser = _userSource.GetUserOrNull(profile.Login);
      var userExists = existingUser != null;
      var checkForLogout = false;

      // Creation date and login count are never taken from the caller: an existing user keeps its
      // stored values, and a new one gets the current local time and zero.
      profile.CreationDate = userExists ? existingUser.CreationDate : DateTime.Now;
      profile.NumberOfLogins = userExists ? existingUser.NumberOfLogins : 0;


      // License rules are checked against the old state before any other check, so an exception
      // here stops the save before anything is written.
      _licenseValidator.ValidateUserChanges(profile, existingUser);

      // This blocks demoting or deactivating the last full-access user. Only other active users
      // count, so demoting or deactivating the only remaining admin throws a user-facing error.
      if (existingUser != null && existingUser.AccessLevel == SharedAccessLevel.Full && (profile.AccessLevel != SharedAccessLevel.Full || (!profile.Active && existingUser.Active)))
      {
        // Example: admins A and B are both active. Demoting A passes because B still counts;
        // demoting B afterwards finds no other active full-access user and throws.
        if (!_userSource.GetUserProfiles().Any(p => p.Active && p.AccessLevel == SharedAccessLevel.Full && !p.Login.Equals(profile.Login)))
        {
          throw new FlowClientUserMessageException("There must always be one or more admin users")
          {
            IsUserError = true
          };
        }
      }

      // A differing password hash logs a password-change event under the acting login, or "Flow
      // System" when no sitting is given, and marks the user's other sittings and sessions for
      // ending.
      if (existingUser != null && existingUser.PasswordHash != profile.PasswordHash && existingUser.PasswordHash != profile.PasswordHash)
      {
        _systemEventService.LogUserEvent(serverSitting?.Session.Login ?? "Flow System", SystemEventService.PasswordChange, profile.Login);
        checkForLogout = true;
      }

      // The save runs with conflicts not ignored. When it reports failure, no sittings are ended
      // and no events are logged, and the method returns false.
      if (!_userSource.SaveUserProfile(ServerUser.FromSharedUserProfile(profile), ignoreConflicts: false))
      {
        return false;
      }

      if (!profile.Active || checkForLogout)
      {
        // On a password change only the caller's own sitting survives; on deactivation every
        // sitting of the user ends, the caller's included. Example: a user with sittings S1
        // (current) and S2 changes password, so S2 ends; the same user deactivated ends both.
        foreach (ServerSitting sitting in _sessionSource.GetSittingsByUser(profile.Login).Where(s => s.SittingKey != serverSitting?.SittingKey || !profile.Active))
        {
          _sessionSource.EndSitting(sitting);
        }

        // Sessions follow the same rule as sittings, compared against the session that owns the
        // current sitting; sittings are always ended first.
        foreach (ServerSession session in _sessionSource.GetSessionsByUser(profile.Login).Where(s => s.SessionKey != serverSitting?.Session.SessionKey || !profile.Active))
        {
          _sessionSource.EndSession(session);
        }
      }

      // New users also get an add-user registration event; both branches log access level and type
      // as strings under the same acting login.
      if (!userExists)
      {
        _eventRegistrerService.RegisterEvent_AddUser(profile);
        _systemEventService.LogUserEvent(serverSitting?.Session.Login ?? "Flow System", SystemEventService.UserCreated, profile.Login, profile.AccessLevel.ToString(), profile.Type.ToString());
      }
      else
      {
        _systemEventService.LogUserEvent(serverSitting?.Session.Login ?? "Flow System", SystemEventService.UserUpdated, profile.Login, profile.AccessLevel.ToString(), profile.Type.ToString());
      }

      return true;
    }

    /// <inheritdoc />
    public bool? SaveExternalProvider(SharedExternalProvider sharedExternalProvider)
    {
      return _externalProviderSource.SaveExternalProvider(sharedExternalProvider);
    }

    /// <inheritdoc />
    public IEnumerable<SharedFlowServerObjectScheduleConfiguration> GetScheduleConfigurations()
    {
      return _flowServerObjectSource.GetScheduleConfigurations();
    }

    /// <inheritdoc />
    public List<SharedConnectorConfiguration> GetConnectorConfigurations()
    {
      return _connectorSource.GetConnectorConfigurations();
    }

    /// <inheritdoc />
    public async Task<SharedConnectorValidationResults> SaveConnectorConfiguration(string changedBy,
      SharedConnectorConfiguration connectorConfiguration)
    {
      // Starts empty, so a configuration not bound to a connector service reports no warnings.
      var validationResults = new SharedConnectorValidationResults();

      // Update ConnectorService property in connectorConfiguration for old connectors
      connectorConfiguration.ConnectorService ??= _connectorSource.GetConnectorOrNull(connectorConfiguration.Name)?.ConnectorService;

      // Connector-service configurations are synchronized first, with a 60-second limit. The
      // helper sets Id, RequiresAuthentication and the configuration values on this same object,
      // and that object is what gets saved afterwards.
      if (connectorConfiguration.IsConnectorService)
      {
        using var cancellationSource = new CancellationTokenSource(TimeSpan.FromSeconds(60));
        validationResults = await SynchronizeConfigurationChangeWithConnectorServiceOrThrowAsync(connectorConfiguration, ConnectorConfigurationChangeType.Update, changedBy, cancellationSource.Token);

        // Validation errors from the service abort the save and are returned as they came.
        if (validationResults.Errors.Any())
        {
          return validationResults;
        }
      }

      // After a successful synchronization, filled password fields hold the encrypted placeholder
      // rather than the password, so that is what the source stores.
      _connectorSource.SaveConnectorConfiguration(connectorConfiguration);
      
      // On success the result reports no errors and carries over any service warnings, using an
      // empty array when there are none.
      return new SharedConnectorValidationResults()
      {
        Errors = Array.Empty<string>(),
        Warnings = validationResults.Warnings ?? Array.Empty<string>()
      };
    }

    /// <summary>
    /// Sends an add, update or delete of one configuration to its connector service and turns the
    /// reply into validation results. An unknown service id throws; any failure while waiting for
    /// or reading the reply becomes a single error result instead. The configuration object is
    /// changed in place: it gets decrypted passwords, a new Id if it had none, and, on success,
    /// encrypted placeholders and RequiresAuthentication.
    /// </summary>
    private async Task<SharedConnectorValidationResults> SynchronizeConfigurationChangeWithConnectorServiceOrThrowAsync(
      SharedConnectorConfiguration sharedConnectorConfiguration, 
      ConnectorConfigurationChangeType changeType,
      string changedBy,
      CancellationToken cancellationToken)
    {
      // Password values are decrypted before being put on the wire; values equal to the
      // placeholder pass through unchanged.
      sharedConnectorConfiguration.Configuration = TryDecryptPasswordField(sharedConnectorConfiguration);

      // A configuration without an Id gets a fresh one here. The same Id is sent to the service
      // and kept on the object.
      if (!sharedConnectorConfiguration.Id.HasValue)
      {
        sharedConnectorConfiguration.Id = Guid.NewGuid();
      }

      // Configuration keys must parse as GUIDs or Guid.Parse throws, and ConnectorService must
      // have a value or Value throws. Any change type other than Add or Delete is sent as Update.
      var requestMessage = new ConfigurationSynchronizationRequestMessage
      {
        CorrelationId = Guid.NewGuid(),
        ChangedBy = changedBy,
        RawConfiguration = new RawConfiguration
        {
          Id = sharedConnectorConfiguration.Id.Value,
          Configuration = sharedConnectorConfiguration.Configuration.ToDictionary(k => Guid.Parse(k.Key), k => k.Value),
          Name = sharedConnectorConfiguration.Name,
          Species = sharedConnectorConfiguration.Species,
          ConnectorServiceId = sharedConnectorConfiguration.ConnectorService!.Value,
          Tags = sharedConnectorConfiguration.Tags
        },
        CreationTime = DateTime.Now.ToUniversalTime(),
        Change = changeType switch
        {
          ConnectorConfigurationChangeType.Add => ConfigurationChange.Add,
          ConnectorConfigurationChangeType.Delete => ConfigurationChange.Delete,
          _ => ConfigurationChange.Update
        }
      };

      // The service record is looked up after the request is built, so a key that does not parse
      // fails before this check.
      var connectorService = _connectorSource.GetConnectorServiceOrNull(sharedConnectorConfiguration.ConnectorService.Value);

      if (connectorService == null)
      {
        throw new Exception($"Connector service with id {sharedConnectorConfiguration.ConnectorService.Value} does not exist");
      }

      var session = ConnectorServiceSessionFactory.GetDesignSession(connectorService, requestMessage);

      ConfigurationSynchronizationResponseMessage? responseMessage = null;
      try
      {
        // Waits until the reply arrives or the token cancels; the caller's token carries the 60-
        // or 10-second limit.
        await session.WaitForResponseOrThrowAsync(cancellationToken).ConfigureAwait(false);
        // Re-encryption happens only after a reply has arrived, replacing each filled password
        // with the encrypted placeholder.
        sharedConnectorConfiguration.Configuration = TryEncryptPasswordField(sharedConnectorConfiguration);
        responseMessage = session.GetResponseMessageOfExpectedType<ConfigurationSynchronizationResponseMessage>();
        sharedConnectorConfiguration.RequiresAuthentication = responseMessage!.RequiresAuthentication;
      }
      catch
      {
        // The error message names the connector service id, not the configuration name.
        return new SharedConnectorValidationResults() { Errors = new[] { $"Failed to save connector configuration at {sharedConnectorConfiguration.ConnectorService.ToString()}" } };
      }
      

      // Errors and warnings come straight from the reply; callers treat any error as a failed
      // change.
      return new SharedConnectorValidationResults
      {
        Errors = responseMessage!.ValidationErrors!,
        Warnings = responseMessage.ValidationWarnings
      };
    }

    public async Task<bool?> DeleteConnectorConfiguration(SharedConnectorConfiguration sharedConnectorConfiguration, string changedBy)
    {
      // For a connector-service configuration, the deletion is first sent to the service. If that
      // fails or reports errors, nothing is deleted locally and false is returned. Other
      // configurations are deleted locally without contacting anything.
      if (sharedConnectorConfiguration.IsConnectorService && !await TrySynchronizeDeleteConnectorService(sharedConnectorConfiguration, changedBy))
      {
        return false;
      }

      // Removes the stored configuration by both name and id.
      _connectorSource.DeleteConnector(sharedConnectorConfiguration.Name, sharedConnectorConfiguration.Id);
      return true;
    }

    /// <summary>
    /// Removes a connector service and everything bound to it locally, without contacting the
    /// service.
    /// </summary>
    public void UnregisterConnectorService(SharedConnectorConfiguration sharedConnectorConfiguration, string deletedBy)
    {
      if(sharedConnectorConfiguration.IsConnectorService)
      {
        if(sharedConnectorConfiguration.ConnectorService.HasValue) //We should always have it
        {
          // Every configuration that points at the same service is deleted first. Then its
          // configuration keys and the service record are deleted, and the service is dropped from
          // the registered synchronization services.
          _connectorSource.GetConnectorConfigurations()
                            .Where(c => c.ConnectorService == sharedConnectorConfiguration.ConnectorService)
                            .ForEach(c => _connectorSource.DeleteConnector(c.Name, c.Id));

          _connectorSource.DeleteConfigurationKeys(sharedConnectorConfiguration.ConnectorService.Value);
          _connectorSource.DeleteConnectorService(sharedConnectorConfiguration.ConnectorService.Value);
          SynchronizationServiceProvider.RemoveConnectorService(sharedConnectorConfiguration.ConnectorService.Value);
          return;
        }
      }
      // Reached when the configuration is not a connector-service one or carries no service id.
      throw new ProgrammerSanityException("Force delete is only applicable for CaaS configurations.");
    }

    /// <summary>
    /// Runs the delete synchronization with a 10-second limit and reduces every outcome to a bool:
    /// errors in the reply, an unknown service or any exception all give false.
    /// </summary>
    private async Task<bool> TrySynchronizeDeleteConnectorService(SharedConnectorConfiguration sharedConnectorConfiguration, string deletedBy)
    {
      try
      {
        using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(10));

        var validationResults = await SynchronizeConfigurationChangeWithConnectorServiceOrThrowAsync(
          sharedConnectorConfiguration, ConnectorConfigurationChangeType.Delete, deletedBy, cts.Token);

        if (validationResults.Errors.Any())
        {
          return false;
        }
      }
      catch
      {
        return false;
      }

      return true;
    }

    /// <inheritdoc />
    public bool? DeleteExternalProvider(SharedExternalProvider sharedExternalProvider)
    {
      // The source's deletion result is not inspected; true is returned whenever the call returns.
      _externalProviderSource.DeleteExternalProvider(sharedExternalProvider);
      return true;
    }

    /// <inheritdoc />
    public bool? DeleteUserProfile(string adminLogin, SharedUserProfile sharedUserProfile)
    {
      // All of the user's sittings end before the sessions, the same order as in SaveUserProfile,
      // and both before the profile itself is removed.
      foreach (var sitting in _sessionSource.GetSittingsByUser(sharedUserProfile.Login))
      {
        _sessionSource.EndSitting(sitting);
      }

      foreach (var session in _sessionSource.GetSessionsByUser(sharedUserProfile.Login))
      {
        _sessionSource.EndSession(session);
      }

      _userSource.DeleteUserProfile(ServerUser.FromSharedUserProfile(sharedUserProfile));
      // The removal is registered, then logged under the given admin login with the profile's
      // access level and type.
      _eventRegistrerService.RegisterEvent_RemoveUser(sharedUserProfile);

      _systemEventService.LogUserEvent(adminLogin, SystemEventService.UserDeleted, sharedUserProfile.Login, sharedUserProfile.AccessLevel.ToString(), sharedUserProfile.Type.ToString());

      return true;
    }

    /// <inheritdoc />
    public bool SaveRoleTree(SharedRoleTree tree)
    {
      // Name and DisplayName must both be non-empty; a null or empty value throws a user message
      // exception before anything is saved.
      if (string.IsNullOrEmpty(tree.Name))
      {
        throw new FlowClientUserMessageException("Parameter Group ID can not be empty.");
      }

      if (string.IsNullOrEmpty(tree.DisplayName))
      {
        throw new FlowClientUserMessageException("Parameter Group Name can not be empty.");
      }

      _userSource.SaveRoleTree(tree);
      return true;
    }

    /// <inheritdoc />
    public IEnumerable<SharedRoleTree> GetAllRoleTrees()
    {
      return _roleTreeService.GetAllRoleTrees();
    }

    /// <inheritdoc />
    public IEnumerable<SharedRoleTree> GetAllRolesTreesDividedIntoSections()
    {
      // create nodes which represents environment roles is Roles administration
      List<SharedRoleTree> environmentTrees = GetEnvironmentRoleTrees();
      // The environment trees are folded into one section first. The result therefore starts with
      // a single "Environment" section, followed by one section per application package that has
      // role trees.
      AddParentNodeForEnvironmentRoles(environmentTrees);
      environmentTrees.AddRange(GetApplicationPackagesRolesDividedIntoSections());
      return environmentTrees;
    }

    /// <summary>
    /// Builds one section per application package, named by the package id and labelled with the
    /// package name. Each role tree becomes one node in the section, and its children are the
    /// tree's roles converted for that package and passed through RemapRoles.
    /// </summary>
    public List<SharedRoleTree> GetApplicationPackagesRolesDividedIntoSections()
    {
      List<ServerApplicationPackage> applicationPackages = _applicationPackageSource.GetApplicationPackages();
      List<SharedApplicationPackageRoleTrees> applicationPackagesRoleTrees = _applicationPackageService.GetApplicationPackagesRoleTrees(applicationPackages);

      //create sections for each application package
      List<SharedRoleTree> sectionsWithApplicationPackageRoles = new();
      foreach (SharedApplicationPackageRoleTrees applicationPackageRoleTree in applicationPackagesRoleTrees)
      {
        SharedRoleTree section = CreateSection(applicationPackageRoleTree);
        // A null or empty role-tree list leaves the package's section out of the result entirely.
        if (applicationPackageRoleTree.SharedRoleTrees != null && applicationPackageRoleTree.SharedRoleTrees.Count >= 1)
        {
          //add roles inside section
          foreach (SharedRoleTree roleTree in applicationPackageRoleTree.SharedRoleTrees)
          {
            IEnumerable<SharedApplicationPackageRole> roles = roleTree.Roles.ToSharedApplicationPackageRoles(applicationPackageRoleTree.ApplicationPackageId).RemapRoles();
            // Example: a package with trees "Sales" and "Support" yields a section with two nodes,
            // each holding the remapped roles of its tree.
            List<SharedRole> sharedApplicationPackageRoles = new()
            {
              new SharedApplicationPackageRole
              {
                DisplayName = roleTree.DisplayName,
                Children = new List<SharedRole>(roles),
                ApplicationPackageID = applicationPackageRoleTree.ApplicationPackageId
              }
            };
            section.Roles.AddRange(sharedApplicationPackageRoles);
          }
          sectionsWithApplicationPackageRoles.Add(section);
        }
      }

      return sectionsWithApplicationPackageRoles;
    }

    /// <summary>
    /// Section nodes start with an empty role list that the caller fills.
    /// </summary>
    private SharedRoleTree CreateSection(SharedApplicationPackageRoleTrees applicationPackageRoleTree)
    {
      return new SharedRoleTree()
      {
        DisplayName = applicationPackageRoleTree.ApplicationPackageName,
        Name = applicationPackageRoleTree.ApplicationPackageId.ToString(),
        Roles = new List<SharedRole>()
      };
    }
    /// <summary>
    /// Replaces the list contents with one "Environment" section, in which every original tree
    /// becomes a role named after the tree, with the tree's roles as its children. Example: tree A
    /// with roles r1, r2 and tree B with r3 become one section with roles A(r1, r2) and B(r3).
    /// </summary>
    private void AddParentNodeForEnvironmentRoles(List<SharedRoleTree> sharedRoleTreesToFill)
    {
      SharedRoleTree environmentSection = new SharedRoleTree() { DisplayName = "Environment" };
      foreach (SharedRoleTree parent in sharedRoleTreesToFill)
      {
        var roleList = new List<SharedRole>
          {
            new SharedRole
            {
              DisplayName = parent.DisplayName,
              Children = parent.Roles,
            }
          };
        // The role list is created on the first tree only; with no trees, the section keeps the
        // Roles value it was constructed with.
        if (environmentSection.Roles == null)
        {
          environmentSection.Roles = new List<SharedRole>();
        }

        environmentSection.Roles.AddRange(roleList);
      }

      // Clearing must wait until after the loop, because the loop reads the trees being replaced.
      sharedRoleTreesToFill.Clear();
      sharedRoleTreesToFill.Add(environmentSection);
    }

    public List<SharedRoleTree> GetEnvironmentRoleTrees()
    {
      return _userSource.GetRoleTrees();
    }

    public Dictionary<Guid, List<SharedRoleTree>> GetAllRoleTreesDictionary()
    {
      // Maps each application package identifier to its role groups, using an empty list for
      // packages without any, and adds the environment role trees under a fixed key. A null
      // package list yields only the environment entry, and a repeated identifier keeps the last
      // package's groups.
      Dictionary<Guid, List<SharedRoleTree>> applicationPackageWithRoleTrees = new();
      List<ServerApplicationPackage> applicationPackages = _applicationPackageSource.GetApplicationPackages();
      if (applicationPackages != null)
      {
        foreach (ServerApplicationPackage applicationPackage in applicationPackages)
        {
          applicationPackageWithRoleTrees[applicationPackage.Identifier] = applicationPackage.RoleGroups ?? new List<SharedRoleTree>();
        }
      }

      //add environment roletrees
      applicationPackageWithRoleTrees[Guid.Parse("0e4c7c84-1425-4e24-a336-6397ecb8ff90")] = _roleTreeService.GetAllRoleTrees().ToList();

      return applicationPackageWithRoleTrees;
    }

    public List<string> GetAllRolesForUser(string userLogin)
    {
      // Combines the paths that SelectLeafs picks over each role's Children in the user's
      // application-package role assignments with the user's explicit roles. Null entries or null
      // role lists contribute nothing, and duplicates are kept.
      var allRoles = new List<string>();
      foreach (ServerApplicationPackageUserRoles userRolesPerApplicationPackage in _applicationPackageSource.GetApplicationPackageUserRolesByUser(userLogin))
      {
        allRoles.AddRange(userRolesPerApplicationPackage?.UserRoles
          ?.SelectMany(rt => rt.Roles)
          .SelectLeafs(r => r.Children)
          .Select(x => x.Path) ?? Enumerable.Empty<string>());
      }

      allRoles.AddRange(_userSource.GetExplicitRoles(userLogin));

      return allRoles;
    }

    /// <inheritdoc />
    public bool? DeleteRoleTree(SharedRoleTree sharedRoleTree)
    {
      _userSource.DeleteRoleTree(sharedRoleTree);
      return true;
    }

    /// <inheritdoc />
    public bool? SetRoles(string adminLogin, string profile, IEnumerable<SharedRole> roles)
    {
      // The explicit roles stored before the change are read first so the difference can be
      // logged.
      List<string> oldRoles = _userSource.GetExplicitRoles(profile);
      // place all new roles in this string:
      // roles - all roles from the web
      //  which are not contained in db (old) roles
      string rolesSelected = string.Join(",", roles
          .Select(x => x.Path)
          .Except(oldRoles)
          .ToList());
      // places all removed roles in the string
      // oldROles - all roles from db roles
      //  which are not contained in the new roles
      string rolesNotSelected = string.Join(",", oldRoles
          .Except(roles.Select(x => x.Path))
          .ToList());

      // All given roles are saved even when nothing changed. Example: stored a, b and new b, c
      // give added "c" and removed "a"; identical sets give two empty strings and no event.
      _userSource.SetRoles(profile, roles);

      if (rolesSelected.Length > 0 || rolesNotSelected.Length > 0)
        _systemEventService.LogRolesOrMenuEvent(adminLogin, SystemEventService.RolesChange, profile, rolesSelected, rolesNotSelected);
      return true;
    }

    ///<inheritdoc/>
    public Dictionary<Guid, List<SharedCustomProperty>> GetAllGlobalCustomProperties()
    {
      // Maps each application package identifier to a copy of its package-scope custom properties,
      // or an empty list when it has none, then adds the environment-scope properties under
      // EnvironmentScopeCustomPropertiesKey.
      Dictionary<Guid, List<SharedCustomProperty>> appPackageWithPackageScopeCustomProperties = new();

      foreach (ServerApplicationPackage applicationPackage in _applicationPackageSource.GetApplicationPackages())
      {
        appPackageWithPackageScopeCustomProperties[applicationPackage.Identifier] = applicationPackage.Properties?.ToList() ?? new List<SharedCustomProperty>();
      }

      appPackageWithPackageScopeCustomProperties[EnvironmentScopeCustomPropertiesKey] = GetCustomProperties();

      return appPackageWithPackageScopeCustomProperties;
    }

    /// <inheritdoc />
    public Dictionary<Guid, List<SharedCustomUserProperty>> GetAllUserCustomProperties(string login)
    {
      // Takes the per-package user properties from the details service, then adds or overwrites
      // the environment-scope entry under the same fixed key used for global properties.
      Dictionary<Guid, List<SharedCustomUserProperty>> appPackageWithUserScopeUserCustomProperties =
        _applicationPackageUserDetailsService.GetUserPropertiesPerApplicationPackage(login);

      appPackageWithUserScopeUserCustomProperties[EnvironmentScopeCustomPropertiesKey] = GetCustomUserProperties(login);

      return appPackageWithUserScopeUserCustomProperties;
    }

    /// <inheritdoc />
    public List<SharedCustomProperty> GetCustomProperties()
    {
      return _userSource.GetCustomProperties();
    }

    /// <inheritdoc />
    public List<SharedCustomUserProperty> GetCustomUserProperties(string login)
    {
      return _userSource.GetCustomUserProperties(login);
    }

    /// <inheritdoc />
    public bool? SaveCustomProperty(SharedCustomProperty property)
    {
      // Returns true once the source call returns; a failure surfaces only as an exception.
      _userSource.SaveCustomProperty(property);
      return true;
    }

    /// <inheritdoc />
    public bool? SaveCustomUserProperties(List<SharedCustomUserProperty> properties)
    {
      _userSource.SaveCustomUserProperties(properties);
      return true;
    }

    /// <inheritdoc />
    public bool? DeleteCustomProperty(string name)
    {
      _userSource.DeleteCustomProperty(name);
      return true;
    }

    /// <inheritdoc />
    public bool? DeleteCustomUserProperty(string name, string login)
    {
      _userSource.DeleteCustomUserProperty(name, login);
      return true;
    }

    /// <inheritdoc/>
    public List<SharedExternalProvider> GetExternalProviders()
    {
      return _externalProviderSource.GetExternalProviders().ToList();
    }

    /// <inheritdoc />
    public List<SharedConnectorSpecies> GetConnectorSpecies()
    {
      // XML connector species are listed first, then one entry per connector service, in source
      // order.
      var collection = new List<SharedConnectorSpecies>();

      // XML
      var allXmlConnectorInfo = _xmlConnectorInfoProvider.GetAllXmlConnectorsInfo().ToList();
      // The list is materialized once because it is also passed to IsConnectorServiceCustom for
      // every service below.
      foreach (XmlConnectorInfo xmlConnInfo in allXmlConnectorInfo)
      {
        // Each XML connector info object is marked as not a service before its license is checked.
        xmlConnInfo.IsService = false;
        try
        {
          // Each connector type is instantiated from its assembly only to read its configuration
          // keys. If the created object is not an IFlowConnector, ConfigurationKeys stays null.
          IFlowConnector? connector = Activator.CreateInstance(xmlConnInfo.AssemblyName, xmlConnInfo.TypeName).Unwrap() as IFlowConnector;
          var species = new SharedConnectorSpecies
          {
            Species = xmlConnInfo.Species,
            DisplayName = xmlConnInfo.DisplayName,
            IsLicensed = (_serverLicenseService.LicenseError(xmlConnInfo) == null),
            ErrorMessage = null,
            ConfigurationKeys = connector?.ConfigurationKeys.Select(c => new SharedConnectorConfigurationKey
            {
              Key = c.Key,
              Type = c.Type.ToString(),
              DisplayName = c.Description,
              Optional = c.Optional,
              Values = c.EnumerationValues
            }).ToList()
          };

          collection.Add(species);
        }
        catch (Exception e)
        {
          // Any failure, such as a missing assembly or type, is logged, and the species is still
          // listed as unlicensed with the exception message.
          _ncLogger.LogError("Failed to initialize connector " + xmlConnInfo.DisplayName + " from assembly " + xmlConnInfo.AssemblyName, e);
          collection.Add(new SharedConnectorSpecies
          {
            DisplayName = xmlConnInfo.DisplayName,
            IsLicensed = false,
            Species = xmlConnInfo.Species,
            ErrorMessage = e.Message
          });
        }
      }

      // Services
      foreach (ServerConnectorService serverConnectorService in _connectorSource.GetConnectorServices())
      {
        // A connector service counts as licensed when LicenseError returns null for a synthesized
        // info. That info is marked as a service, uses the translated species and the custom flag,
        // and has random 32-digit hex strings for type and assembly name. The service's keys come
        // from its stored configuration keys.
        collection.Add(new SharedConnectorSpecies
        {
          Species = serverConnectorService.Species,
          DisplayName = serverConnectorService.DisplayName,
          IsLicensed = (_serverLicenseService.LicenseError(
            new XmlConnectorInfo
            {
              IsService = true,
              DisplayName = serverConnectorService.DisplayName,
              IsCustom = IsConnectorServiceCustom(serverConnectorService.Species, allXmlConnectorInfo),
              Species = TranslateConnectorServiceSpecies(serverConnectorService.Species),
              TypeName = Guid.NewGuid().ToString("N"),
              AssemblyName = Guid.NewGuid().ToString("N")
            }) == null),
          ConnectorService = serverConnectorService.Id,
          ConfigurationKeys = _connectorSource.GetConnectorConfigurationKeys(serverConnectorService.Id).Select(a =>
            new SharedConnectorConfigurationKey
            {
              Id = a.Id,
              ParentId = a.ParentId,
              DisplayName = a.DisplayName,
              Optional = a.Optional,
              Type = a.Type,
              Values = a.AllowedValues,
              Order = a.Order,
              DefaultValue = a.DefaultValue
            }).ToList(),
        });
      }

      return collection;
    }

    /// <summary>
    /// A service species counts as custom unless its translated form matches the species of some
    /// XML connector. Example: a species listed in ConnectorServiceDatabaseSpecies becomes
    /// "database", and it is not custom when an XML connector has species "database".
    /// </summary>
    private static bool IsConnectorServiceCustom(string species, IEnumerable<XmlConnectorInfo> allXmlConnectorInfo)
    {
      species = TranslateConnectorServiceSpecies(species);

      if (allXmlConnectorInfo.Select(x => x.Species).Contains(species))
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Maps any species contained in ConnectorConstants.ConnectorServiceDatabaseSpecies to
    /// "database"; all others pass unchanged.
    /// </summary>
    private static string TranslateConnectorServiceSpecies(string species)
    {
      if (ConnectorConstants.ConnectorServiceDatabaseSpecies.Contains(species))
      {
        return "database";
      }

      return species;
    }

    /// <summary>
    /// Retrieves connector user settings for a user
    /// </summary>
    /// <param name="login">Login.</param>
    /// <returns>IEnumerable SharedConnectorUserSettings.</returns>
    public IReadOnlyCollection<SharedConnectorUserSettings> GetConnectorUserSettings(string login)
    {
      return _userSource.GetConnectorUserSettings(login);
    }

    /// <summary>
    /// Saves the connector user settings.
    /// </summary>
    /// <returns>Saves the connector user settings.</returns>
    /// <param name="connectorUserSettings">Connector user settings.</param>
    public bool SaveConnectorUserSettings(List<SharedConnectorUserSettings> connectorUserSettings)
    {
      _userSource.SaveConnectorUserSettings(connectorUserSettings);
      return true;
    }

    /// <summary>
    /// Gets a list of user groups.
    /// </summary>
    /// <returns>List of user groups.</returns>
    public List<string> GetUserGroups()
    {
      return _userSource.GetUserGroups();
    }

    /// <summary>
    /// Pairs each user with SharedRole objects for that user's explicit roles, resolved against all
    /// role trees, which are fetched anew for every user.
    /// </summary>
    public IEnumerable<SharedUserProfileWithRoles> GetUserProfilesWithRoles()
    {
      List<SharedUserProfileWithRoles> roles = new();

      foreach (SharedUserProfile user in _userSource.GetUserProfiles().Select(x => x.ToSharedUserProfile()))
      {
        IEnumerable<SharedRole> sharedRoles = _roleTreeService.GetAllRoleTrees().GetSharedRoles(_userSource.GetExplicitRoles(user.Login));

        roles.Add(
         new SharedUserProfileWithRoles
         {
           Roles = sharedRoles,
           UserProfile = user
         });
      }

      return roles;
    }

    public SharedConnectorService? GetConnectorService(Guid id)
    {
      return _connectorSource.GetConnectorServiceOrNull(id).ToShared();
    }

    ///<inheritdoc/>
    public async Task<SharedConnectorTaskUI> GetConnectorManagementUI(Guid connectorId, string user, string role, CancellationToken cancellationToken)
    {
      // The id is first tried as a connector id; when no connector matches, it is used directly as
      // a connector service id.
      var connector = _connectorSource.GetConnectorOrNull("", connectorId);
      var connectorService = _connectorSource.GetConnectorServiceOrNull(connector?.ConnectorService ?? connectorId);
      if (connectorService == null)
      {
        return null;
      }

      // The service must also be registered with SynchronizationServiceProvider; otherwise null is
      // returned without sending anything.
      var syncService = SynchronizationServiceProvider.SynchronizationServices
        .FirstOrDefault(cse => cse.ConnectorService == connectorService!.Id);

      if (syncService == null)
      {
        return null;
      }

      // The inner request repeats the outer correlation id and carries the Flow user and role.
      var requestMessage = new MiscOperationRequestMessage
      {
        CorrelationId = Guid.NewGuid()
      };
      requestMessage.Request = new GetManagementUIRequest
      {
        CorrelationId = requestMessage.CorrelationId,
        FlowUser = user,
        FlowRole = role
      };

      var session = ConnectorServiceSessionFactory.GetDesignSession(connectorService, requestMessage);

      // An exception from the wait is not caught here and reaches the caller.
      await session.WaitForResponseOrThrowAsync(cancellationToken);
      var task_ui = session.GetResponseMessageOfExpectedType<MiscOperationResponseMessage>()?.Response as
        GetManagementUIResponse;

      // Copies the UI data and the editor details; each additional file becomes a nested
      // SharedConnectorTaskUI with only its data, file name and version.
      return new SharedConnectorTaskUI
      {
        Assembly = task_ui!.UIData,
        IsCompressed = task_ui.IsCompressed,
        Version = task_ui.Version,
        FileName = task_ui.FileName,
        EditorName = task_ui.Editor.Name,
        EditorVersion = task_ui.Editor.Version,
        AdditionalFiles = task_ui.AdditionalFiles.Select(af => new SharedConnectorTaskUI
        {
          Assembly = af.Data,
          FileName = af.FileName,
          Version = af.Version
        }).ToArray(),
        EditorAssemblyName = task_ui.Editor.Assembly,
        EditorAssemblyVersion = task_ui.Editor.AssemblyVersion,
        Settings = task_ui.Editor.Settings
      };
    }

    ///<inheritdoc/>
    public async Task<FlowServerResponse<string>> SendConnectorServiceRelayMessage(Guid connectorServiceId, Guid connectorId,
      string request, string login, CancellationToken cancellationToken)
    {
      // Resolves the service the same way as GetConnectorManagementUI, but the registration check
      // below uses the connectorServiceId argument, not the resolved service's id.
      var connector = _connectorSource.GetConnectorOrNull("", connectorId);
      var connectorService = _connectorSource.GetConnectorServiceOrNull(connector?.ConnectorService ?? connectorId);

      if (connectorService == null)
      {
        return null;
      }

      // The base64 request is decoded into a relay message and stamped with the caller's login
      // before sending.
      var requestMessage = RelayMessage.FromBase64String(request);
      requestMessage.FlowUser = login;

      var syncService = SynchronizationServiceProvider.SynchronizationServices
        .FirstOrDefault(cse => cse.ConnectorService == connectorServiceId);

      // An unregistered service throws here, unlike the null returned above for an unknown one.
      if (syncService == null)
      {
        throw new Exception($"{connectorServiceId} not registered");
      }

      // The session is built directly from the service and its synchronization service and takes
      // the request's own correlation id; the using declaration disposes it after the reply is
      // read.
      using var designSession = new DesignSession(connectorService, syncService);
      designSession.RequestMessage = requestMessage;
      designSession.CorrelationId = requestMessage.CorrelationId;
      await designSession.WaitForResponseOrThrowAsync(cancellationToken).ConfigureAwait(false);
      // The reply must be a RelayMessageResponse; its message is re-encoded as base64 for the
      // caller.
      return (designSession.ResponseMessage as RelayMessageResponse)!.Message.ToBase64String();
    }

    public Dictionary<string, SharedProfileConnectorsUserSettings> GetProfileConnectorsUserSettings()
    {
      // The dictionary is keyed by login, and Dictionary.Add throws if two profiles share a login.
      var x = new Dictionary<string, SharedProfileConnectorsUserSettings>();
      foreach (var user in _userSource.GetUserProfiles().Select(s => s.ToSharedUserProfile()))
      {
        x.Add(user.Login, new SharedProfileConnectorsUserSettings
        {
          Profile = user,
          Connectors = GetConnectorUserSettings(user.Login)
        });
      }

      return x;
    }

    public List<SharedSystemUser> GetSystemUsers(string login)
    {
      // Lists, for the given user, each connector configuration that needs authentication and
      // whose species matches an XML connector, paired with the username stored in the user's
      // settings for that configuration. Example: configuration "crm" with a setting for "crm"
      // gives System "crm" and that username; without a setting, User is null, because the default
      // KeyValuePair has a null value.
      List<SharedSystemUser> systemUsers = new();
      var connInfos = _xmlConnectorInfoProvider.GetAllXmlConnectorsInfo();
      var settings = GetConnectorUserSettings(login);
      foreach (var conf in GetConnectorConfigurations())
      {
        if (connInfos.FirstOrDefault(c => c.Species.Equals(conf.Species)) != null &&
            conf.RequiresAuthentication)
        {
          var setting = settings.Where(us => us.ConnectorInstance.Equals(conf.Name))
            .Select(us => new KeyValuePair<string, string>(us.ConnectorInstance, us.Username))
            .FirstOrDefault();
          systemUsers.Add(new SharedSystemUser { System = conf.Name, User = setting.Value });
        }
      }
      return systemUsers;
    }

    public async Task<bool?> PingConnectorServiceAsync(Guid connectorServiceId, CancellationToken cancellationToken)
    {
      // Returns false when the service is unknown, is not registered, or the wait throws; true is
      // returned only after a reply has arrived.
      var connector = _connectorSource.GetConnectorServiceOrNull(connectorServiceId);

      if (connector == null)
      {
        return false;
      }

      var requestMessage = new MiscOperationRequestMessage
      {
        CorrelationId = Guid.NewGuid(),
        Operation = MiscOperation.Ping
      };
      requestMessage.Request = new MiscOperationRequest
      {
        CorrelationId = requestMessage.CorrelationId
      };

      var syncService = SynchronizationServiceProvider.SynchronizationServices
        .FirstOrDefault(cse => cse.ConnectorService == connectorServiceId);

      if (syncService == null)
      {
        return false;
      }

      using var session = ConnectorServiceSessionFactory.GetDesignSession(connector, requestMessage);
      try
      {
        await session.WaitForResponseOrThrowAsync(cancellationToken).ConfigureAwait(false);
      }
      catch (Exception e)
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Calls a connector services TestCredentials method.
    /// </summary>
    /// <param name="connectorIdOrService">Connector id (or CaaS id)</param>
    /// <param name="configuration">Configuration to test</param>
    /// <param name="cancellationToken">Cancellation token</param>
    /// <param name="overrideUsername">Alternative username to test</param>
    /// <param name="overridePassword">Alternative password to test</param>
    public async Task<SharedConnectorTestCredentialsResult?> TestCredentialsAsync(Guid connectorIdOrService, Dictionary<Guid, string> configuration, CancellationToken cancellationToken, string? overrideUsername = null, string? overridePassword = null)
    {
      // Accepts a connector id or a connector service id, resolved as in GetConnectorManagementUI.
      // A null result means the service was not found or is not registered.
      var connector = _connectorSource.GetConnectorOrNull("", connectorIdOrService);
      var connectorService = _connectorSource.GetConnectorServiceOrNull(connector?.ConnectorService ?? connectorIdOrService);
      
      if (connectorService == null)
      {
        return null;
      }

      var syncService = SynchronizationServiceProvider.SynchronizationServices
        .FirstOrDefault(cse => cse.ConnectorService == connectorService.Id);

      if (syncService == null)
      {
        return null;
      }

      // Picks the first key of this service whose type contains "Password" and whose value in the
      // given configuration is non-empty; only that one value is decrypted.
      var configKeyId = _connectorSource.GetConnectorConfigurationKeys(connectorService.Id)
        .FirstOrDefault(k => k.Type.Contains("Password") && configuration.ContainsKey(k.Id) && !string.IsNullOrEmpty(configuration[k.Id]))?.Id;

      // A value equal to the placeholder is sent unchanged. The decrypted value is written back
      // into the caller's dictionary, which is also the one sent.
      if (configKeyId != null && !string.IsNullOrWhiteSpace(configuration[configKeyId.Value]) && configuration[configKeyId.Value] != HiddenPasswordRequirement)
      {
        configuration[configKeyId.Value] = Crypto.DecryptStringAES(configuration[configKeyId.Value], Crypto.GetSharedSecret());
      }

      var requestMessage = new MiscOperationRequestMessage
      {
        CorrelationId = Guid.NewGuid(),
        Operation = MiscOperation.TestCredentials
      };
      // ConnectorId is Guid.Empty when the id resolved directly to a service rather than to a
      // connector.
      requestMessage.Request = new TestCredentialsRequest
      {
        CorrelationId = requestMessage.CorrelationId,
        ConnectorId = connector?.Id ?? Guid.Empty,
        Configuration = configuration,
        OverrideUsername = overrideUsername,
        OverridePassword = overridePassword
      };

      TestCredentialsResponse? response = null;

      var designSession = ConnectorServiceSessionFactory.GetDesignSession(connectorService, requestMessage);
      
      try
      {
        await designSession.WaitForResponseOrThrowAsync(cancellationToken).ConfigureAwait(false);
        response = (designSession.GetResponseMessageOfExpectedType<MiscOperationResponseMessage>()?.Response as
          TestCredentialsResponse);
      }
      catch
      {
        // Any exception while waiting for or reading the reply gives null, the same as an unknown
        // service.
        return null;
      }

      return new SharedConnectorTestCredentialsResult
      {
        Message = response!.Message,
        Success = response.Success,
        ResultType = response.ResultType
      };
    }

    /// <inheritdoc />
    public IEnumerable<SharedUserProfile> GetUsersByRoles(IEnumerable<string> roles)
    {
      List<SharedUserProfile> sharedUserProfiles = new();

      // An empty role list returns an empty list without querying the source.
      if (roles.Any())
      {
        sharedUserProfiles = _userSource.GetUsersByRoles(roles).Select(x => x.ToSharedUserProfile()).ToList();
      }

      return sharedUserProfiles;
    }

    /// <summary>
    /// Fixed key under which environment-scope custom properties sit beside the per-package entries
    /// in GetAllGlobalCustomProperties and GetAllUserCustomProperties.
    /// </summary>
    private static Guid EnvironmentScopeCustomPropertiesKey { get; } = Guid.Parse("77CCCF8E-23D3-4395-8619-7D868A88EA8D");

    /// <summary>
    /// Decrypts password fields
    /// </summary>
    /// <param name="config">Config</param>
    /// <returns>Updated configuration</returns>
    private Dictionary<string, string> TryDecryptPasswordField(SharedConnectorConfiguration config)
    {
      // Password keys are the keys of the configuration's connector service whose type is exactly
      // "Password"; ConnectorService must have a value.
      var passwordKeys = _connectorSource.GetConnectorConfigurationKeys(config.ConnectorService!.Value)
        .Where(k => k.Type == "Password")
        .Select(k => k.Id)
        .ToList();

      var configOut = new Dictionary<string, string>();

      foreach (var c in config.Configuration)
      {
        // Keys are parsed as GUIDs, so a non-GUID key throws. Non-password values are copied
        // unchanged.
        if (passwordKeys.Contains(Guid.Parse(c.Key)))
        {
          try
          {
            // The placeholder is copied without decrypting.
            if (c.Value == HiddenPasswordRequirement)
            {
              configOut.Add(c.Key, c.Value);
              continue;
            }
            // A password value that fails to decrypt is left out of the returned dictionary, since
            // the catch adds nothing.
            var val = Crypto.DecryptStringAES(c.Value, Crypto.GetSharedSecret());
            configOut.Add(c.Key, val);
          }
          catch
          {
            //Do nothing.
          }
        }
        else
        {
          configOut.Add(c.Key, c.Value);
        }
      }

      return configOut;
    }

    /// <summary>
    /// Replaces filled password fields with the encrypted hidden password placeholder
    /// </summary>
    /// <param name="config">Config</param>
    /// <returns>Updated configuration</returns>
    private Dictionary<string, string> TryEncryptPasswordField(SharedConnectorConfiguration config)
    {
      // Uses the same password-key lookup as TryDecryptPasswordField.
      var passwordKeys = _connectorSource.GetConnectorConfigurationKeys(config.ConnectorService!.Value)
        .Where(k => k.Type == "Password")
        .Select(k => k.Id)
        .ToList();

      var configOut = new Dictionary<string, string>();

      foreach (var c in config.Configuration)
      {
         // Each non-blank password value is replaced by the placeholder encrypted with the shared
         // secret, so the returned configuration holds no actual password; blank values are copied
         // unchanged. Example: a password key holding "secret" and a host key holding "x" become
         // the encrypted placeholder and "x".
         if(passwordKeys.Contains(Guid.Parse(c.Key)) && !string.IsNullOrWhiteSpace(c.Value))
         {
           configOut.Add(c.Key, Crypto.EncryptStringAES(HiddenPasswordRequirement, Crypto.GetSharedSecret()));
         }
         else
         {
           configOut.Add(c.Key, c.Value);
         }
      }

      return configOut;
    }
  }
}
