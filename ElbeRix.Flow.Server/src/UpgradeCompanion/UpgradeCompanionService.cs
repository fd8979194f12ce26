/*
 * Collects per-run usage statistics and sends them to a remote endpoint, but only when the server
 * holds a customer license. Log records each run through the mutator. PushToServer freezes
 * updates, reads every stored run, adds user, workflow and connector details to each run, merges
 * runs that share a workflow and connector key, and adds server-wide settings. Stored runs are
 * cleared only after the connection accepts the update. Workflow details come from scanning the
 * serialized workflow text for environment./users. references and then unpacking it, while
 * connector details come from the connector's configuration dictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Classic.Upgrade.Companion.Models;
using Classic.Upgrade.Companion.Models.Entries;
using Microsoft.Extensions.Logging;
using ElbeRix.Flow.Client;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Administration.Branding;
using ElbeRix.Flow.Communication.DC.Extensions;
using ElbeRix.Flow.Connector;
using ElbeRix.Flow.Connector.BarTender;
using ElbeRix.Flow.Connector.OPCUA.Configuration;
using ElbeRix.Flow.Connector.Rest;
using ElbeRix.Flow.Connector.Rest.M3.Configuration;
using ElbeRix.Flow.Connector.Rest.XMReality;
using ElbeRix.Flow.Connector.SFTP;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.SharedServices;
using ElbeRix.Flow.Server.SharedServices.Licensing;
using ElbeRix.Flow.Server.SharedServices.UpgradeCompanion;
using ElbeRix.Flow.Server.UpgradeCompanion.Persistence;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Server.UpgradeCompanion
{
    /// <summary>
    /// All collaborators arrive through the constructor as interfaces or delegates, and the
    /// instance keeps no cached data between pushes. Per-push caches live only in the local
    /// dictionaries built by GetRunInformation.
    /// </summary>
    public class UpgradeCompanionService : IUpgradeCompanionService
    {
        private readonly IServerLicense _serverLicense;
        private readonly IExecutionRunQuerist _querist;
        private readonly IExecutionRunMutator _mutator;
        private readonly IUpgradeCompanionConnection _connection;
        /// <summary>
        /// ProcessRun checks the result for null, and a null or throwing lookup simply leaves that
        /// login out of the payload.
        /// </summary>
        private readonly Func<string, ServerUser> _getUserOrNull;
        /// <summary>
        /// Called with a run's connector task id and workflow version. A null result makes
        /// GetConnectorOrNull return null, and the run is then skipped.
        /// </summary>
        private readonly Func<string, Guid, ValueTask<ServerConnector>> _getConnectorOrNull;
        /// <summary>
        /// A null result makes GetWorkflowOrNull return null, so runs of that workflow produce no
        /// execution entry.
        /// </summary>
        private readonly Func<Guid, ValueTask<string>> _getSerializedWorkflowOrNull;
        private readonly Func<bool> _useDeviceMgmt;
        private readonly Func<IEnumerable<SharedLanguage>> _getLanguages;
        private readonly Func<ServerUltimateOpenIdConfiguration> _getOpenIdConfiguration;
        private readonly Func<IEnumerable<SharedTheme>> _getSharedThemes;
        /// <summary>
        /// Called with the unpacked workflow's Version. Any exception is swallowed and the workflow
        /// is reported as not scheduled.
        /// </summary>
        private readonly Func<Guid, bool> _isWorkflowScheduled;
        private readonly Func<bool> _hasAdSync;
        private readonly Func<bool> _hasAzureAdSync;
        private readonly Func<IEnumerable<SharedEventConfiguration>> _getEventConfigurations;
        /// <summary>
        /// Supplies the PackingKit that GetWorkflowOrNull uses to turn the serialized text into a
        /// Workflow.
        /// </summary>
        private readonly NoneStatics _noneStatics;
        private readonly Func<IEnumerable<SharedCustomProperty>> _getCustomProperties;

        public UpgradeCompanionService(IServerLicense serverLicense, IExecutionRunQuerist querist,
            IExecutionRunMutator mutator, IUpgradeCompanionConnection connection, 
            Func<string, ServerUser> getUserOrNull, Func<string, Guid, ValueTask<ServerConnector>> getConnectorOrNull, 
            Func<Guid, ValueTask<string>> getSerializedWorkflowOrNull, Func<bool> useDeviceMgmt, 
            Func<IEnumerable<SharedLanguage>> getLanguages, Func<ServerUltimateOpenIdConfiguration> getOpenIdConfiguration, 
            Func<IEnumerable<SharedTheme>> getSharedThemes, Func<Guid, bool> isWorkflowScheduled, Func<bool> hasAdSync, 
            Func<bool> hasAzureAdSync, Func<IEnumerable<SharedEventConfiguration>> getEventConfigurations, 
            NoneStatics noneStatics, Func<IEnumerable<SharedCustomProperty>> getCustomProperties)
        {
            _serverLicense = serverLicense;
            _querist = querist;
            _mutator = mutator;
            _connection = connection;
            _getUserOrNull = getUserOrNull;
            _getConnectorOrNull = getConnectorOrNull;
            _getSerializedWorkflowOrNull = getSerializedWorkflowOrNull;
            _useDeviceMgmt = useDeviceMgmt;
            _getSharedThemes = getSharedThemes;
            _isWorkflowScheduled = isWorkflowScheduled;
            _hasAdSync = hasAdSync;
            _hasAzureAdSync = hasAzureAdSync;
            _getEventConfigurations = getEventConfigurations;
            _noneStatics = noneStatics;
            _getCustomProperties = getCustomProperties;
            _getLanguages = getLanguages;
            _getOpenIdConfiguration = getOpenIdConfiguration;
        }

        /// <summary>
        /// Without a customer license the call returns before touching the run store, so nothing is
        /// recorded.
        /// </summary>
        public void Log(Guid workflowId, Guid workflowVersion, string login, SharedClientType deviceType,
            string connectorTaskId, bool hasUserAgent)
        {
            if (!_serverLicense.IsCustomerLicense)
                return;

            _mutator.AddRun(workflowId, workflowVersion, login, deviceType, connectorTaskId, hasUserAgent);
        }

        /// <summary>
        /// Returns true when there is nothing to send (no customer license or no stored runs) and
        /// when the connection accepts the update. Returns false when the connection rejects the
        /// update or when any exception escapes the try block.
        /// </summary>
        public async Task<bool> PushToServer()
        {
            if (!_serverLicense.IsCustomerLicense)
                return true;
                        
            // The freeze is awaited before the runs are read, and UnfreezeUpdates sits in the
            // finally block. Every exit from the try therefore releases the freeze, including the
            // early empty return, a successful update and a swallowed exception.
            await _mutator.FreezeUpdates();
            try
            {
                var runs = await _querist.GetAllStoredRuns();

                // With no stored runs the connection is never contacted, but the finally block
                // still unfreezes.
                if (!runs.Any())
                    return true;

                var customProperties = _getCustomProperties();

                // Properties are split by scope: Global goes into one map and every other scope
                // goes into the user map. Add throws on a name that repeats within a scope, and
                // the catch below turns that into a false result.
                var globalCustomProperties = new Dictionary<string, SharedCustomPropertyType>();
                var userCustomProperties = new Dictionary<string, SharedCustomPropertyType>();

                foreach (var prop in customProperties)
                {
                    switch (prop.Scope)
                    {
                        case SharedCustomPropertyScope.Global:
                            globalCustomProperties.Add(prop.Name, prop.Type);
                            break;
                        
                        default:
                            userCustomProperties.Add(prop.Name, prop.Type);
                            break;
                    }
                }

                // Runs are resolved against the two property maps so each workflow can be flagged
                // for the custom property types it references.
                var (executions, workflows, connectors, users) = await GetRunInformation(runs, globalCustomProperties, userCustomProperties);

                var useDeviceMgmt = _useDeviceMgmt();
                var languages = _getLanguages();
                var openId = _getOpenIdConfiguration();
                // A theme counts only when it is both active and not the default one.
                var hasActiveCustomTheme = _getSharedThemes().Any(x => !x.IsDefault && x.IsActive);
                var hasADSync = _hasAdSync();
                var hasAdAzureSync = _hasAzureAdSync();
                var eventConfigurations = _getEventConfigurations();

                var serverProperties = GetServerProperties(useDeviceMgmt, languages, openId, hasActiveCustomTheme,
                    hasADSync, hasAdAzureSync, eventConfigurations);

                // Several (task id, version) pairs can resolve to the same connector Key, so the
                // connector list is reduced to one entry per Key before sending.
                var update = new UpdateDto
                {
                    Executions = executions,
                    Users = users,
                    Workflows = workflows,
                    Connectors = connectors.Distinct(x => x.Key).ToList(),
                    ServerProperty = serverProperties,
                };
                
                // ClearAllRuns is called only after a successful update. A false result keeps the
                // stored runs for the next push.
                if (await _connection.TryUpdate(update))
                {
                    await _mutator.ClearAllRuns();
                    return true;
                }
            }
            catch
            {
            }
            finally
            {
                // Runs on every path, so a failed push never leaves Log-side updates frozen.
                _mutator.UnfreezeUpdates();
            }
            
            // Reached when TryUpdate returns false or when an exception was swallowed.
            return false;
        }

        /// <summary>
        /// Runs are processed one by one in input order. The dictionaries are shared across
        /// ProcessRun calls, so a workflow, connector or user that resolves successfully is fetched
        /// only once per push. A null or failed lookup is not cached and is retried by later runs.
        /// </summary>
        private async ValueTask<(List<ExecutionDto> executions, List<WorkflowDto> workflows, List<ConnectorDto> connectors,
                List<UserDto> users)>
            GetRunInformation(IEnumerable<ExecutionRun> runs,
                Dictionary<string, SharedCustomPropertyType> globalProperties,
                Dictionary<string, SharedCustomPropertyType> userProperties)
        {
            var executions = new List<ExecutionDto>();
            // Each cached workflow keeps its language list next to the DTO, but only the DTOs are
            // returned.
            var workflows = new Dictionary<Guid, (WorkflowDto, List<string>)>();
            // Connectors are cached per task id and workflow version, because the same task id can
            // be configured differently in different workflow versions.
            var connectors = new Dictionary<(string id, Guid version), ConnectorDto>();
            var users = new Dictionary<string, UserDto>();

            foreach (var run in runs)
            {
                await ProcessRun(executions, run, workflows, connectors, users, globalProperties, userProperties);
            }

            return (executions, workflows.Values.Select(x => x.Item1).ToList(), connectors.Values.ToList(),
                users.Values.ToList());
        }

        private async Task ProcessRun(List<ExecutionDto> executions, ExecutionRun run,
            Dictionary<Guid, (WorkflowDto work, List<string> langs)> workflows,
            Dictionary<(string id, Guid version), ConnectorDto> connectors, Dictionary<string, UserDto> users,
            Dictionary<string, SharedCustomPropertyType> globalProperties,
            Dictionary<string, SharedCustomPropertyType> userProperties)
        {
            // Users
            foreach (var login in run.Logins.Where(x => !users.ContainsKey(x)))
            {
                // Each login is looked up independently, so one failing user does not stop the
                // rest of the run.
                try
                {
                    // Only logins not already present reach this point, so a user resolved by an
                    // earlier run is reused.
                    var user = _getUserOrNull(login);
                    if (user != null)
                        users[login] = ToDto(user);
                }
                catch
                {
                    // Ignore, we'll try to get the user again next time
                }
            }

            // Workflows
            WorkflowDto workflow = null;
            // Stays empty when the workflow cannot be resolved, but in that case the run is
            // dropped further down anyway.
            var languages = new List<string>();
            // A cache hit reuses both the DTO and the language list from the first successful
            // fetch.
            if (workflows.TryGetValue(run.WorkflowId, out var cachedWorkflow))
            {
                workflow = cachedWorkflow.work;
                languages = cachedWorkflow.langs;
            }
            else
            {
                try
                {
                    // Returns null when no serialized text exists. The cache is filled only on
                    // success.
                    var serverWorkflow = await GetWorkflowOrNull(run.WorkflowId, globalProperties, userProperties);
                    if (serverWorkflow != null)
                    {
                        workflows[run.WorkflowId] = serverWorkflow.Value;
                        workflow = serverWorkflow.Value.work;
                        languages = serverWorkflow.Value.langs;
                    }
                }
                catch
                {
                    // Ignore, we'll try to get the workflow again next time
                }
            }

            // Connectors
            ConnectorDto connector = null;
            // The cache key matches the one used when storing, so repeated runs through the same
            // task and version skip the fetch.
            if (connectors.TryGetValue((run.ConnectorTaskId, run.WorkflowVersion), out var cachedConnector))
            {
                connector = cachedConnector;
            }
            else
            {
                try
                {
                    connector = await GetConnectorOrNull(run.ConnectorTaskId, run.WorkflowVersion);
                    if (connector != null)
                        connectors[(run.ConnectorTaskId, run.WorkflowVersion)] = connector;
                }
                catch
                {
                    // Ignore, we'll try to get the connector again next time
                }
            }

            // Skip the ones that failed
            if (workflow == null || connector == null)
                return;

            // Executions is the sum of all six per-client counters, while only four of them are
            // also broken out. For example, AndroidRuns 2, MachineRuns 3, PortalRuns 1 and the
            // rest 0 give Executions 6 and AndroidCount 2, with no separate machine or portal
            // count. UserCount is the number of logins in the run, including those whose user
            // lookup failed.
            var execution = new ExecutionDto
            {
                WorkflowId = workflow.Id,
                ConnectorKey = connector.Key,
                Executions = run.AndroidRuns + run.MachineRuns + run.PortalRuns + run.IOSRuns + run.OldWebRuns +
                             run.NGWebRuns,
                UserCount = run.Logins.Count,
                NGWebCount = run.NGWebRuns,
                OldWebCount = run.OldWebRuns,
                AndroidCount = run.AndroidRuns,
                IOSCount = run.IOSRuns,
                LanguagesUsed = languages,
            };

            // Runs that share a WorkflowId (the workflow's Version) and a ConnectorKey are merged
            // by summing their counters. For example, two runs with 4 and 5 executions and 2 and 3
            // logins become one entry with Executions 9 and UserCount 5. Language lists are
            // appended in run order.
            if (executions.FirstIndexOrNone(x => x.WorkflowId == execution.WorkflowId && x.ConnectorKey == execution.ConnectorKey)
                    .TryGetValue(out var current))
            {
                executions[current].Executions += execution.Executions;
                executions[current].UserCount += execution.UserCount;
                executions[current].NGWebCount += execution.NGWebCount;
                executions[current].OldWebCount += execution.OldWebCount;
                executions[current].AndroidCount += execution.AndroidCount;
                executions[current].IOSCount += execution.IOSCount;
                executions[current].LanguagesUsed = executions[current].LanguagesUsed.Concat(execution.LanguagesUsed).ToList();
            }
            else
            {
                executions.Add(execution);
            }
        }

        /// <summary>
        /// SystemEvents lists only event configurations that are tied to a workflow version and
        /// have a login. OpenId is false when the configuration is null or inactive.
        /// </summary>
        private ServerPropertyDto GetServerProperties(bool useDeviceManagement, IEnumerable<SharedLanguage> languages,
            ServerUltimateOpenIdConfiguration openIdConfiguration, bool hasActiveCustomTheme, bool hasAdSync,
            bool hasAdAzureSync, IEnumerable<SharedEventConfiguration> eventConfigurations)
        {
            var result = new ServerPropertyDto
            {
                Languages = languages.Select(x => x.Name).ToList(),
                SystemEvents = eventConfigurations.Where(x =>
                    x.WorkflowVersionIdentifier != Guid.Empty && !string.IsNullOrEmpty(x.Login)).Select(x => x.EventName).ToList(),
                AdSync = hasAdSync,
                EntraIdSync = hasAdAzureSync,
                DeviceMgmt = useDeviceManagement,
                OpenId = openIdConfiguration?.IsActive ?? false,
                CustomThemeActive = hasActiveCustomTheme
            };

            return result;
        }

        /// <summary>
        /// Matches identifiers that follow "environment." or "users.". An identifier starts with a
        /// letter, underscore or dollar sign and continues with letters, digits, underscores or
        /// dollar signs. For example, "environment.Plant1 and users.Dept" yields
        /// "environment.Plant1" and "users.Dept". The result is a non-generic IEnumerable, so the
        /// caller's foreach casts each element to Match. If the call throws, an empty sequence is
        /// returned and the workflow is still reported, just without property flags.
        /// </summary>
        private IEnumerable FindMatches(string workflow)
        {
            try
            {
                return Regex.Matches(workflow,
                    @"(environment\.[a-zA-Z_$]+[a-zA-Z_$0-9]*)|(users\.[a-zA-Z_$]+[a-zA-Z_$0-9]*)", RegexOptions.Compiled,
                    TimeSpan.FromMilliseconds(10000));
            }
            catch
            {
                return Enumerable.Empty<Match>();
            }
        }

        /// <summary>
        /// Returns null only when no serialized text exists. An exception from unpacking propagates
        /// to ProcessRun, which drops that run and leaves the workflow uncached.
        /// </summary>
        private async ValueTask<(WorkflowDto work, List<string> langs)?> GetWorkflowOrNull(Guid identity,
            Dictionary<string, SharedCustomPropertyType> globalUserProperties,
            Dictionary<string, SharedCustomPropertyType> userProperties
        )
        {
            var workflowText = await _getSerializedWorkflowOrNull(identity);

            if (workflowText == null)
                return null;

            // Size is measured in UTF-8 bytes and later integer-divided by 1000, so 2,499 bytes
            // become KByteSize 2.
            var length = Encoding.UTF8.GetByteCount(workflowText);
            var matches = FindMatches(workflowText);

            var useUserPropertyText = false;
            var useUserPropertyTable = false;
            var useGlobalPropertyText = false;
            var useGlobalPropertyTable = false;
            var predefinedVariables = new List<string>();

            foreach (Match match in matches)
            {
                // The property name is everything after the first dot, so "environment.Plant1"
                // becomes "Plant1". The lookup uses the default string comparer of the map built
                // in PushToServer, so it is case-sensitive.
                if (match.Value.StartsWith("environment."))
                {
                    var propName = match.Value.Substring(match.Value.IndexOf(".", StringComparison.Ordinal) + 1);
                    if (globalUserProperties.TryGetValue(propName, out var type))
                    {
                        // Types other than Table and Text set no flag but are still added to the
                        // predefined variables. A name referenced several times is added once per
                        // reference.
                        switch (type)
                        {
                            case SharedCustomPropertyType.Table:
                                useGlobalPropertyTable = true;
                                break;

                            case SharedCustomPropertyType.Text:
                                useGlobalPropertyText = true;
                                break;
                        }

                        predefinedVariables.Add(propName);
                    }
                }
                else if (match.Value.StartsWith("users"))
                {
                    // Same extraction as for environment references, but the name is checked
                    // against the user-scoped property map.
                    var propName = match.Value.Substring(match.Value.IndexOf(".", StringComparison.Ordinal) + 1);
                    if (userProperties.TryGetValue(propName, out var type))
                    {
                        switch (type)
                        {
                            case SharedCustomPropertyType.Table:
                                useUserPropertyTable = true;
                                break;

                            case SharedCustomPropertyType.Text:
                                useUserPropertyText = true;
                                break;
                        }

                        predefinedVariables.Add(propName);
                    }
                }
            }

            // The text is scanned before unpacking, so the flags come from the raw serialized
            // form, not from the object model.
            var workflow = await _noneStatics.PackingKit.ReadAndUnpack<Workflow>(workflowText);

            var scheduled = false;
            try
            {
                // Scheduling is a best-effort flag and must not make the whole workflow fail.
                scheduled = _isWorkflowScheduled(workflow.Version);
            }
            catch
            {
                // Best effort
            }
            
            // Id is taken from the unpacked workflow's Version, not from the identity passed in.
            // IsOffline is true when any lane runs in Client or PackageExecutor mode.
            // UsePushNotification requires a handover step with group push notifications switched
            // on. The workflow's languages are returned alongside the DTO for ProcessRun.
            return (new WorkflowDto
            {
                Id = workflow.Version,
                Name = workflow.WorkflowName,
                UserSteps = workflow.AllSteps.Count(x => x is UserStep),
                MachineSteps = workflow.AllSteps.Count(x => x is MachineStep),
                ScriptSteps = workflow.AllSteps.Count(x => x is ScriptStep),
                TotalSteps = workflow.AllSteps.Count(),
                LogSteps = workflow.AllSteps.Count(x => x is LogPointStep),
                KByteSize = length / 1000,
                Lanes = workflow.Lanes.Count(),
                IsOffline = workflow.Lanes.Any(x => x.Mode == LaneMode.Client || x.Mode == LaneMode.PackageExecutor),
                IsScheduled = scheduled,
                IsHandover = workflow.AllSteps.Any(x => x is HandoverStep),
                UsePushNotification = workflow.AllSteps.Any(x => x is HandoverStep { SendGroupPushNotifications: true }),
                UseUserPropertyText = useUserPropertyText,
                UseUserPropertyTable = useUserPropertyTable,
                UseGlobalPropertyText = useGlobalPropertyText,
                UseGlobalPropertyTable = useGlobalPropertyTable,
                PredefinedVariables = predefinedVariables,
            }, workflow.Languages);
        }
        
        /// <summary>
        /// SpecifyKind only relabels the stored timestamps as UTC and does not shift their values.
        /// </summary>
        private UserDto ToDto(ServerUser serverUser) =>
            new UserDto
            {
                Type = serverUser.Type.FriendlyName(),
                Culture = serverUser.Culture,
                Language = serverUser.Language,
                LastLogin = DateTime.SpecifyKind(serverUser.LastLogin, DateTimeKind.Utc),
                Created = DateTime.SpecifyKind(serverUser.CreationDate, DateTimeKind.Utc),
                NumberOfLogins = serverUser.NumberOfLogins,
                SyncSource = serverUser.SyncSource.FriendlyName(),
            };

        /// <summary>
        /// Returns null when the delegate finds no connector, and the run is then skipped.
        /// </summary>
        private async ValueTask<ConnectorDto> GetConnectorOrNull(string taskId, Guid version)
        {
            var connector = await _getConnectorOrNull(taskId, version);

            if (connector == null)
                return null;

            // When the connector has no Id or an empty one, a deterministic Guid is built from the
            // first 16 bytes of the SHA-256 hash of its UTF-8 name. The same name therefore yields
            // the same Key on every push, and connectors with equal names share a Key, which the
            // Distinct in PushToServer collapses.
            var id = !connector.Id.HasValue || connector.Id == Guid.Empty
                ? new Guid(SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(connector.Name)).Take(16).ToArray())
                : connector.Id.Value;

            // SubType is the "serverType" configuration value, or "" when that key is absent. Only
            // the two listed client-auth types count as OAuth.
            return new ConnectorDto
            {
                Key = id,
                Name = connector.Name,
                Type = connector.Species,
                SubType = connector.Configuration.TryGetValue("serverType", out var subType) ? subType : "",
                IsConnectorService = connector.IsConnectorService,
                IsOauthConfigured =
                    connector.ClientAuthDefinitionType == SharedClientAuthDefinitionType.OAuth2WithCCSalesForce ||
                    connector.ClientAuthDefinitionType == SharedClientAuthDefinitionType.OAuth2WithCCEntraId,
                IsGlobalUserIdSet = IsUsingGlobalUserId(connector.Species, connector.Configuration),
                RunAsFlowUser = IsUsingRunAsFlowUser(connector.Species, connector.Configuration),
            };
        }

        /// <summary>
        /// Decides per species whether a fixed account is configured, by checking the configuration
        /// keys that species uses. Several species accept either a design-time or a runtime user.
        /// Key names are matched exactly as written. Unknown species return false.
        /// </summary>
        private bool IsUsingGlobalUserId(string species, IDictionary<string, string> configs)
        {
            switch (species)
            {
                case "database":
                    return HasNonEmptyConfigurationValue(configs, "userName");
                case "email":
                    return HasNonEmptyConfigurationValue(configs, "userName");
                case "ad":
                    return HasNonEmptyConfigurationValue(configs, "LDAPUser");
                case "filesystem":
                    return HasNonEmptyConfigurationValue(configs, "User");
                case "sharepoint":
                    return HasNonEmptyConfigurationValue(configs, "User");
                case "sap":
                case "sapnet":
                    return HasNonEmptyConfigurationValue(configs, "DesignUser") ||
                           HasNonEmptyConfigurationValue(configs, "User");
                case "ifs10":
                case "ifs":
                    return HasNonEmptyConfigurationValue(configs, "designuser") ||
                           HasNonEmptyConfigurationValue(configs, "user");
                case "m3":
                    return HasNonEmptyConfigurationValue(configs, "designTimeUsername") ||
                           HasNonEmptyConfigurationValue(configs, "username");
                case "crm":
                    return HasNonEmptyConfigurationValue(configs, "userName");
                case "ax":
                    return HasNonEmptyConfigurationValue(configs, "user");
                case "websubmit":
                    return HasNonEmptyConfigurationValue(configs, "userName");
                case "primavera":
                    return HasNonEmptyConfigurationValue(configs, "userName");
                case "flow":
                    return HasNonEmptyConfigurationValue(configs, "User");
                case "webservice":
                    return CheckWebServiceHasGlobalUser(configs);
                case "rest":
                    return GetRestServiceHasGlobalUser(configs);
                case "sftp":
                    return GetSftpHasGlobalUser(configs);
                case "ftp":
                    return HasNonEmptyConfigurationValue(configs, "Username");
                case "bartender":
                    return GetBarTenderHasGlobalUser(configs);
                case "m3rest":
                    return GetM3RestHasGlobalUser(configs);
                case "opcua":
                    return GetOpucaHasGlobalUser(configs);
                case "xmreality":
                    return GetXmlRealityHasGlobalUser(configs);
            }

            return false;
        }

        /// <summary>
        /// The same pattern appears in the typed helpers below: the dictionary is reused when it
        /// already is a Dictionary, and otherwise copied before being mapped onto the typed
        /// configuration.
        /// </summary>
        private bool GetXmlRealityHasGlobalUser(IDictionary<string, string> configs)
        {
            var dict = configs as Dictionary<string, string> ?? configs.ToDictionary(x => x.Key, x => x.Value);

            var info = ConnectorConfiguration.FromDictionary<XMRealityConnectorConfiguration>(dict);
            return !string.IsNullOrWhiteSpace(info.Authentication.Email);
        }

        private bool GetOpucaHasGlobalUser(IDictionary<string, string> configs)
        {
            var dict = configs as Dictionary<string, string> ?? configs.ToDictionary(x => x.Key, x => x.Value);

            var info = ConnectorConfiguration.FromDictionary<OPCUAConnectorConfiguration>(dict);
            // True only when the identity configuration has a non-blank username.
            return !string.IsNullOrWhiteSpace(info.AppConfig.IdentityConfiguration.Username);
        }

        private bool GetM3RestHasGlobalUser(IDictionary<string, string> configs)
        {
            var dict = configs as Dictionary<string, string> ?? configs.ToDictionary(x => x.Key, x => x.Value);

            var info = ConnectorConfiguration.FromDictionary<M3RestConnectorConfiguration>(dict);
            // When basic authentication is enabled, its answer is final and the OAuth settings are
            // not consulted.
            if (info.Auth.AuthSettings.BasicSettings.Enabled)
                return !string.IsNullOrWhiteSpace(info.Auth.AuthSettings.BasicSettings.RuntimeUsername) ||
                       !string.IsNullOrWhiteSpace(info.Auth.AuthSettings.BasicSettings.DesignTimeUsername);

            // OAuth counts only when it is enabled and at least one of the runtime or design-time
            // usernames is non-blank.
            return info.Auth.AuthSettings.OAuthSettings.Enabled &&
                   (!string.IsNullOrWhiteSpace(info.Auth.AuthSettings.OAuthSettings.RunTimeOAuthSettings.Username) ||
                    !string.IsNullOrWhiteSpace(info.Auth.AuthSettings.OAuthSettings.DesignTimeOAuthSettings.Username));
        }

        private bool GetBarTenderHasGlobalUser(IDictionary<string, string> configs)
        {
            var dict = configs as Dictionary<string, string> ?? configs.ToDictionary(x => x.Key, x => x.Value);

            var info = ConnectorConfiguration.FromDictionary<BarTenderConnectorConfiguration>(dict);
            // Either the runtime identity or the design-time identity having a user is enough.
            return !string.IsNullOrWhiteSpace(info.RunTimeIdentity.User) ||
                   !string.IsNullOrWhiteSpace(info.DesignTimeIdentity.User);
        }

        private bool GetSftpHasGlobalUser(IDictionary<string, string> configs)
        {
            var dict = configs as Dictionary<string, string> ?? configs.ToDictionary(x => x.Key, x => x.Value);
            var info = ConnectorConfiguration.FromDictionary<SFTPConnectorConfiguration>(dict);
            return !string.IsNullOrWhiteSpace(info.Username);
        }

        /// <summary>
        /// The authentication settings are stored as an XML sub-section under one key. When that
        /// key is missing, the result is false without any parsing.
        /// </summary>
        private bool GetRestServiceHasGlobalUser(IDictionary<string, string> configs)
        {
            if (!configs.TryGetValue("restConnectorAuthentication", out var xml))
                return false;

            var authConfig = ConnectorConfigurationSubSection.FromXml<RestConnectorAuthenticationConfiguration>(xml);
            return !string.IsNullOrWhiteSpace(authConfig.Username);
        }

        /// <summary>
        /// A blank or missing ClientCredentials entry returns false before parsing. Otherwise any
        /// one of the three credential kinds having a user name is enough.
        /// </summary>
        private static bool CheckWebServiceHasGlobalUser(IDictionary<string, string> config)
        {
            if (!config.TryGetValue("ClientCredentials", out var xml) || string.IsNullOrWhiteSpace(xml))
                return false;

            var credentials = WcfClientCredentialsWrapped.FromXml(xml);
            return !string.IsNullOrWhiteSpace(credentials.Windows.UserName) ||
                   !string.IsNullOrWhiteSpace(credentials.UserName.UserName) ||
                   !string.IsNullOrWhiteSpace(credentials.HttpDigest.UserName);
        }

        /// <summary>
        /// Whitespace-only values count as empty, as do missing keys.
        /// </summary>
        private static bool HasNonEmptyConfigurationValue(IDictionary<string, string> configuration, string key)
        {
            return configuration.TryGetValue(key, out var value) && !string.IsNullOrWhiteSpace(value);
        }

        /// <summary>
        /// Only two species can report running as the flow user, and every other species returns
        /// false.
        /// </summary>
        private bool IsUsingRunAsFlowUser(string species, IDictionary<string, string> configs)
        {
            switch (species)
            {
                case "database":
                    return HasNonEmptyConfigurationValue(configs, "runAsFlowUser");
                case "m3rest":
                    return M3RestHasRunAsFlowUser(configs);
            }

            return false;
        }

        /// <summary>
        /// True when a user property name is configured for sending the user along.
        /// </summary>
        private static bool M3RestHasRunAsFlowUser(IDictionary<string, string> configs)
        {
            var dict = configs as Dictionary<string, string> ?? configs.ToDictionary(x => x.Key, x => x.Value);
            var config = ConnectorConfiguration.FromDictionary<M3RestConnectorConfiguration>(dict);
            return !string.IsNullOrWhiteSpace(config.Auth.AuthSettings.SendM3UserSettings.UserProp);
        }
    }
}
