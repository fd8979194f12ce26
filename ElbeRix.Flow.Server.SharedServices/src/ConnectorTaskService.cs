/*
 * Runs one connector task of a workflow step and returns its result as a TrinketDictionary keyed
 * by the task's target variable. The overload taking a task id fetches the task from the supplier
 * and remaps its connector instance name through application package mappings. It then hands off
 * to the overload taking the task, which looks up the server connector and branches on its kind.
 * Connector services get a JSON request sent through a synchronization service and awaited; other
 * connectors are created by reflection, license-checked, parsed and executed in process.
 * Credentials come from the session user's connector settings or the caller's password, and stored
 * passwords are decrypted with a shared AES secret.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Elberix.Connector.Shared.Execution;
using ElbeRix.Cryptography;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.Failures;
using ElbeRix.Flow.Connector;
using ElbeRix.Flow.Connector.Info;
using ElbeRix.Flow.Connector.TaskAuthorization;
using ElbeRix.Flow.Engine;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Model.Machine;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.Data.Trinkets;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.SharedServices.ConnectorService;
using ElbeRix.Framework;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Server.SharedServices
{
    public class ConnectorTaskService : IConnectorTaskService
    {
    #region Constructors

        private readonly IConnectorTaskSupplier _connectorTaskSupplier;
        /// <summary>
        /// Holds parsed tasks keyed by connector task identity; used only for connectors whose
        /// HasCachableTasks is true.
        /// </summary>
        private readonly Services.IFlowConnectorTaskCache _flowConnectorTaskCache;
        private readonly IConnectorSource _connectorSource;
        private readonly IUserService _userService;
        private readonly IPackingKit _packingKit;
        private readonly IXmlConnectorInfoProvider _xmlConnectorInfoProvider;
        private readonly IServerLicenseService _serverLicenseService;
        private readonly ILoggingService _loggingService;

        public ConnectorTaskService(IConnectorSource connectorSource,
                                    IXmlConnectorInfoProvider xmlConnectorInfoProvider,
                                    IServerLicenseService serverLicenseService,
                                    ILoggingService loggingService,
                                    IConnectorTaskSupplier connectorTaskSupplier,
                                    Services.IFlowConnectorTaskCache flowConnectorTaskCache,
                                    IUserService userService,
                                    IPackingKit packingKit)
        {
            _connectorSource = connectorSource;
            _userService = userService;
            _packingKit = packingKit;
            _xmlConnectorInfoProvider = xmlConnectorInfoProvider;
            _serverLicenseService = serverLicenseService;
            _loggingService = loggingService;
            _connectorTaskSupplier = connectorTaskSupplier;
            _flowConnectorTaskCache = flowConnectorTaskCache;
        }

        #endregion

        /// <summary>
        /// Instantiates the connector type named by the species' registered info through
        /// Activator.CreateInstance and initializes it with its decrypted configuration, private
        /// storage, name and id; the cast throws InvalidCastException when the loaded type does not
        /// implement IFlowConnector.
        /// </summary>
        public IFlowConnector CreateConnector(ServerConnector serverConnector)
        {
            var connectorInfo = GetConnectorInfo(serverConnector);

            var connector = (IFlowConnector)Activator.CreateInstance(connectorInfo.AssemblyName, connectorInfo.TypeName).Unwrap();

            // The decrypted configuration is stored on the passed ServerConnector, so later calls
            // with the same object skip decryption; the connector instance must exist first
            // because its ConfigurationKeys tell which entries are passwords.
            if (serverConnector.DecryptedConfiguration == null)
                serverConnector.DecryptedConfiguration = DecryptPasswords(connector, serverConnector.Configuration);

            connector.Initialize(serverConnector.DecryptedConfiguration, new FlowConnectorPrivateStorage(connector), serverConnector.Name, serverConnector.Id);

            return connector;
        }

        /// <summary>
        /// Resolves the registered connector info for the connector's species; an unregistered
        /// species throws ProgrammerSanityException instead of returning null, so callers use the
        /// result directly.
        /// </summary>
        public ElbeRix.Flow.Connector.Info.XmlConnectorInfo GetConnectorInfo(ServerConnector connector)
        {
            var connectorInfo = _xmlConnectorInfoProvider.GetXmlConnectorInfoOrNull(connector.Species);

            if (connectorInfo == null)
                throw new ProgrammerSanityException("Connector species " + connector.Species + " not registered.");

            return connectorInfo;
        }

        /// <summary>
        /// Executes an already loaded connector task. A connector flagged IsConnectorService goes
        /// through ExecuteConnectorService; any other one is created in process, parsed from the
        /// task's command XML and executed with the authorizations its task requires.
        /// </summary>
        public async Task<TrinketDictionary> ExecuteAsync(ServerSitting sitting, Guid workflowIdentity, Guid workflowVersion, ConnectorTask connectorTask, string designerLabel, IReadOnlyDictionary<string, Trinket> arguments, ITreasurer treasurer, ITableTrinketFactory tableFactory, string passwordOrNull, string tokenOrNull, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();

            var exceptionConnectorInfo = "Unknown";
            try
            {
                // Both stay empty strings unless getCredentialsForUpdatedConnector runs; the
                // lambda assigns these captured locals, so each call refreshes them for every
                // later use.
                var connectorUser = "";
                var connectorPassword = "";

                // Looks up the session user's settings for this exact connector instance name; the
                // user name falls back to an empty string. The password prefers a decrypted stored
                // encrypted password, then a non-empty passwordOrNull, then the plain stored
                // password, which is null when no settings match. Example: no encrypted password
                // stored and passwordOrNull "x" gives "x" even if a plain password is stored.
                Action getCredentialsForUpdatedConnector = () =>
                {
                    var userSettings = _userService.GetConnectorUserSettings(sitting.Session.Login);
                    var connectorUserSettings = userSettings.FirstOrDefault(c => c.ConnectorInstance.Equals(connectorTask.ConnectorInstanceName));
                    connectorUser = connectorUserSettings?.Username ?? "";
                    if(!string.IsNullOrEmpty(connectorUserSettings?.PasswordEncrypted))
                    {
                        connectorPassword = DecryptConnectorPassword(connectorUserSettings.PasswordEncrypted);
                    }
                    else
                    {
                        connectorPassword = ! string.IsNullOrEmpty(passwordOrNull) ? passwordOrNull : connectorUserSettings?.Password;
                    }
                };


                // An unknown instance name ends in NotSupportedException, which the id-based
                // overload rewraps as ConnectorException.
                var serverConnector = _connectorSource.GetConnectorOrNull(connectorTask.ConnectorInstanceName);
                if(serverConnector == null)
                {
                    throw new NotSupportedException("Unable to load " + connectorTask?.ConnectorInstanceName + " connector.");
                }

                if(serverConnector.IsConnectorService)
                {
                    // Connector services always receive the user's credentials, whatever the
                    // connector requires.
                    getCredentialsForUpdatedConnector();
                    try
                    {
                        return await ExecuteConnectorService(serverConnector, connectorTask, designerLabel, workflowIdentity, workflowVersion, sitting.Session.Login, arguments, treasurer, connectorUser, connectorPassword, tokenOrNull, cancellationToken);
                    }
                    catch(AggregateException ex)
                    {
                        if(ex.InnerException != null)
                            throw ex.InnerException;
                        else
                            throw;
                    }
                }
                else
                {
                    // Only in-process connectors are license-checked; a non-null message from the
                    // license service stops execution with that text as a NotSupportedException.
                    var connectorErrorMessage = _serverLicenseService.LicenseError(GetConnectorInfo(serverConnector));

                    if (connectorErrorMessage != null)
                        throw new NotSupportedException(connectorErrorMessage);

                    var connector = CreateConnector(serverConnector);

                    // Only the first child element of CommandElement is the task definition; First
                    // throws InvalidOperationException when there is none.
                    var xElement = connectorTask.CommandElement.Elements().First();
                    // Cachable tasks are requested from the cache under connectorTask.Identity
                    // with the parse passed as the factory; otherwise the XML is parsed on every
                    // call.
                    var executableConnectorTask = connector.HasCachableTasks
                        ? _flowConnectorTaskCache.Get(connectorTask.Identity, () => connector.ParseTask(xElement))
                        : connector.ParseTask(xElement);

                    // Credentials are read here only when the connector asks for authentication;
                    // otherwise Execute receives the empty strings unless the basic authorization
                    // check below fills them.
                    if (connector.RequiresAuthentication)
                    {
                        getCredentialsForUpdatedConnector();
                    }

                    var taskAuthorizations = new List<ITaskAuthorization>();
                    var taskAuthorizationRequirements = executableConnectorTask.GetTaskAuthorizationRequirements(null);
                    // Basic authorization is added only when the task's requirements include a
                    // BasicAuthorizationDefinition, and it carries the same user name and password
                    // that Execute receives.
                    if (taskAuthorizationRequirements != null && taskAuthorizationRequirements.Requirements.Any() && taskAuthorizationRequirements.Requirements.OfType<BasicAuthorizationDefinition>().Any())
                    {
                        getCredentialsForUpdatedConnector();
                        taskAuthorizations.Add(new BasicAuthorization { Username = connectorUser, Password = connectorPassword });
                    }

                    // A non-blank token is always passed as OAuth2 authorization, independent of
                    // the task's requirements.
                    if (!string.IsNullOrWhiteSpace(tokenOrNull))
                    {
                        taskAuthorizations.Add(new OAuth2Authorization { Token = tokenOrNull });
                    }

                    // The execution runs inside a root time measurement whose handle is handed on
                    // to the task.
                    var result = await RootTimeMeasurement.MeasureAsync(t => executableConnectorTask.Execute(arguments, connectorUser, connectorPassword, taskAuthorizations, treasurer, _packingKit, tableFactory, t));

                    var returnValue = new TrinketDictionary();
                    // With an empty target variable name the result is dropped and an empty
                    // dictionary is returned.
                    if (!String.IsNullOrEmpty(connectorTask.TargetVariableName))
                        returnValue.Add(connectorTask.TargetVariableName, result);

                    return returnValue;
                }
            }
            catch (ConnectorException ex)
            {
                // exceptionConnectorInfo holds "Unknown" throughout, so every ConnectorException
                // leaving here carries that value; the bare throw keeps the original stack.
                ex.ConnectorInfo = exceptionConnectorInfo;
                throw;
            }
        }

        /// <summary>
        /// Sends the task to an external connector service and maps its reply back. Arguments
        /// become JSON, referenced binary treasures travel as raw bytes, and the reply's binary
        /// data is stored through the treasurer before its JSON is read back into trinkets with the
        /// same serializer.
        /// </summary>
        private async Task<TrinketDictionary> ExecuteConnectorService(ServerConnector serverConnector, ConnectorTask connectorTask, string designerLabel, Guid workflowIdentity, Guid workflowVersion, string sessionLogin, IReadOnlyDictionary<string, Trinket> arguments, ITreasurer treasurer, string userOrNull, string passwordOrNull, string token, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            
            // Unlike the in-process path, the whole CommandElement is parsed here, not just its
            // first child.
            var connectorServiceTask = ConnectorServiceTask.ParseTask(connectorTask.CommandElement, false);
            // When the task declares an output variable matching TargetVariableName, it is
            // registered in a TypeComplexContents handed to the converter that both serializes the
            // arguments and deserializes the response.
            var targetTrinket = connectorServiceTask.GetOutputVariable(connectorTask.TargetVariableName);

            TypeComplexContents typeComplex = null;
            if (targetTrinket != null)
            {
                typeComplex = new TypeComplexContents();
                typeComplex.Add(targetTrinket, null);
            }
            

            var jsonSerializer = new JsonTrinketSerializer(new JsonTrinketEngineConverter(treasurer, typeComplex));
            string parameters;
            var parameterBuilder = new StringBuilder();
            using (var writer = new StringWriter(parameterBuilder))
                jsonSerializer.Serialize(TrinketDictionary.FromReadOnlyDictionary(arguments), writer);

            parameters = parameterBuilder.ToString();

            // Binary trinkets appear in the JSON only as "$binary:" references, so their content
            // is collected separately into BinaryData.
            var binaryDataTrinkets = await GetReferencedStreams(parameters, treasurer);

            // A missing isTrigger attribute means false; bool.Parse accepts only "true" or "false"
            // in any letter case and throws FormatException otherwise.
            var trigger = bool.Parse(connectorTask.CommandElement.Attribute("isTrigger")?.Value ?? "false");
            var operationInformation = connectorServiceTask.TaskConfig;
            // Each request gets a fresh CorrelationId, which is also set on the session below, and
            // its creation time in UTC.
            var executionRequestMessage = new ExecutionRequestMessage
            {
                FlowUser = sessionLogin,
                CorrelationId = Guid.NewGuid(),
                OperationInformation = operationInformation,
                ConnectorId = serverConnector.Id.Value,
                Parameters = parameters,
                BinaryData = binaryDataTrinkets,
                TargetName = connectorTask.TargetVariableName,
                Username = userOrNull,
                Password = passwordOrNull,
                IsTrigger = trigger,
                CreationTime = DateTime.Now.ToUniversalTime(),
                ClientAccessToken = token,
                ClientAccessTokenType = "Bearer",
                WorkflowDetails = new WorkflowDetails
                {
                    StepIdentifier = connectorTask.Identity,
                    WorkflowId = workflowIdentity.ToString(),
                    WorkflowVersion = workflowVersion.ToString(),
                    StepName = designerLabel
                }
            };


            {
                _loggingService.LogContextDebug($"Preparing connector execution request to be picked up by '{serverConnector.ConnectorService}'. CorrelationId:'{executionRequestMessage.CorrelationId}'");
            }
            var service = _connectorSource.GetConnectorServiceOrNull(serverConnector.ConnectorService.Value);
            // The synchronization service is picked by the connector's ConnectorService value;
            // with no match the call fails before any session is created.
            var synchronizationService =
                SynchronizationServiceProvider.SynchronizationServices.FirstOrDefault(
                    cse => cse.ConnectorService == serverConnector.ConnectorService);
            if (synchronizationService == null)
                throw new Exception("Unknown connector service + " + serverConnector.ConnectorService);

            ExecutionResponseMessage responseMessage;
            // The session is disposed once the response has been taken, whether the wait succeeded
            // or threw.
            using (var session = new ExecutionSession(service, synchronizationService)
            {
                RequestMessage = executionRequestMessage,
                CorrelationId = executionRequestMessage.CorrelationId

            })
            {
                // A trigger waits with CancellationToken.None, so cancelling the caller's token
                // does not end the wait; other operations stop waiting when cancellationToken is
                // cancelled.
                if (executionRequestMessage.IsTrigger)
                {
                    //When it is a long running operation(trigger)
                    await session.WaitForResponseOrThrowAsync(CancellationToken.None).ConfigureAwait(false);
                }
                else
                {
                    await session.WaitForResponseOrThrowAsync(cancellationToken).ConfigureAwait(false);
                }
                responseMessage = session.ResponseMessage as ExecutionResponseMessage;
                _loggingService.LogContextDebug($"Response from connector service '{serverConnector.ConnectorService}' received. CorrelationId:'{session.CorrelationId}'");
            }

            // Authentication failures become ClientAuthenticationFailedException carrying the
            // connector's id and name, which the id-based overload does not rewrap.
            if (responseMessage.ClientAuthenticationFailed)
            {
                throw new ClientAuthenticationFailedException
                {
                    ConnectorId = serverConnector.Id.Value,
                    ConnectorName = serverConnector.Name
                };
            }

            // Other failures become a plain Exception with the service's message, which the
            // id-based overload turns into a ConnectorException with that same message.
            if (responseMessage.HasFailed)
            {
                throw new Exception(responseMessage.ErrorMessage);
            }

            // Each returned binary entry is written to the treasurer under its GUID key before the
            // response JSON is deserialized; the write honours cancellationToken.
            if (responseMessage.BinaryData != null)
            {
                foreach (var binaryResponse in responseMessage.BinaryData)
                {
                    await treasurer.SaveTreasure(
                        async (stream) =>
                        {
                            await stream.WriteAsync(binaryResponse.Value, 0, binaryResponse.Value.Length, cancellationToken);
                        }
                        , binaryResponse.Key);
                }
            }

            // Deserializes with the same serializer, so the type contents registered for the
            // target above also apply to the response.
            var result = jsonSerializer.Deserialize<TrinketDictionary>(new StringReader(responseMessage.Response));

            return result;
        }

        /// <summary>
        /// Finds every "$binary:" reference in the serialized arguments and loads each referenced
        /// treasure into memory, keyed by its GUID.
        /// </summary>
        private static async Task<Dictionary<Guid, byte[]>> GetReferencedStreams(string parameters, ITreasurer treasurer)
        {
            var retVal = new Dictionary<Guid, byte[]>();

            // The lookbehind skips the "$binary:" prefix and the lazy match stops at the next
            // double quote, so a JSON string holding "$binary:" followed by a GUID yields just the
            // GUID text.
            var treasureMatches = Regex.Matches(parameters, "(?<=\\$binary:).+?(?=\")");
            foreach (Match match in treasureMatches)
            {
                Guid treasureId;
                // Any match that does not parse as a GUID fails the whole request with an
                // exception, even ordinary text that happens to start with "$binary:".
                if (Guid.TryParse(match.Value, out treasureId))
                {
                    if (retVal.ContainsKey(treasureId))
                        continue;
                    // The whole treasure is buffered in memory, so memory use grows with the size
                    // of each distinct referenced stream.
                    using (var stream = await treasurer.OpenTreasure(treasureId))
                    {
                        using (var ms = new MemoryStream())
                        {
                            await stream.CopyToAsync(ms);
                            // A guid referenced more than once in the parameters is loaded only once.
                            retVal.Add(treasureId, ms.ToArray());
                        }
                    }
                }
                else
                {
                    throw new Exception("BinaryTrinket not represented as $binary:guid");
                }
            }

            return retVal;
        }

        /// <summary>
        /// Returns a copy of the configuration in which each value whose key the connector declares
        /// as a Password is replaced by its decrypted text; the caller's dictionary is left
        /// unchanged.
        /// </summary>
        private static IReadOnlyDictionary<String, String> DecryptPasswords(IFlowConnector connector, IDictionary<String, String> configuration)
        {
            var serverConnector = new Dictionary<String, String>(configuration);

            foreach (var key in connector.ConfigurationKeys.Where(key => key.Type == ConnectorConfigurationKey.DataType.Password))
            {
                string encryptedPassword;
                if (configuration.TryGetValue(key.Key, out encryptedPassword))
                {
                    var value = DecryptConnectorPassword(encryptedPassword);
                    // When decryption yields null or empty text, the stored value is kept as is.
                    if (!String.IsNullOrEmpty(value))
                        serverConnector[key.Key] = value;
                }
            }
            return serverConnector;
        }

        /// <summary>
        /// Decrypts with AES using the shared user-password secret. DecryptPasswords ignores a null
        /// or empty result, while the credential lambda in ExecuteAsync uses it directly as the
        /// password.
        /// </summary>
        private static String DecryptConnectorPassword(String encrypted)
        {
            return Crypto.DecryptStringAESOrNull(encrypted, Crypto.GetSharedSecret(Crypto.SharedSecret.UserPassword));
        }


        /// <summary>
        /// Entry point by connector task id: loads the task for the workflow version, applies any
        /// application package connector mapping to its instance name, then runs it through the
        /// other overload. Failures leave as ConnectorException, except
        /// ClientAuthenticationFailedException and FileNotFoundException, which pass unchanged.
        /// </summary>
        public async Task<TrinketDictionary> ExecuteAsync(ServerSitting sitting,
                                                          Guid? processIdentity,
                                                          Guid workflowIdentity,
                                                          Guid workflowVersion,
                                                          String connectorTaskId,
                                                          string designerLabel,
                                                          IReadOnlyDictionary<string, Trinket> arguments,
                                                          ITreasurer treasurer,
                                                          ITableTrinketFactory tableFactory,
                                                          String passwordOrNull,
                                                          String tokenOrNull,
                                                          List<SharedApplicationPackageConnector> appPackageConnectors,
                                                          CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            var exceptionConnectorInfo = "Unknown";

            try
            {
                var connectorTaskOrNone = await _connectorTaskSupplier.TryGetConnectorTask(workflowVersion, connectorTaskId);
                if (connectorTaskOrNone.TryGetValue(out var connectorTask))
                {
                    // The mapped name replaces the task's instance name before execution, so the
                    // server connector is looked up under the mapped name.
                    var connectorInstanceName = GetConnectorInstanceName(connectorTask, appPackageConnectors);
                    connectorTask = connectorTask.WithConnectorInstanceName(connectorInstanceName);
                    return await this.ExecuteAsync(sitting, workflowIdentity, workflowVersion, connectorTask, designerLabel, arguments, treasurer, tableFactory, passwordOrNull, tokenOrNull, cancellationToken);
                }

                // A missing task is reported as ConnectorException, which the catch filter lets
                // through unchanged.
                throw new ConnectorException("Connector task not found for connector task id: " + connectorTaskId);
            }
            catch (Exception ex) when (!(ex is ConnectorException) && !(ex is ClientAuthenticationFailedException) && !(ex is System.IO.FileNotFoundException))
            {
                // Chooses the message for the wrapping ConnectorException: an AggregateException
                // contributes its flattened ToString text including all inner exceptions; a
                // TargetInvocationException, as thrown when a connector constructor fails under
                // Activator.CreateInstance, contributes its inner message; anything else its own
                // message.
                var innerExceptionMessage = ex.Message;

                if (ex is AggregateException)
                {
                    innerExceptionMessage = ((AggregateException)ex).Flatten().ToString();
                }
                else if (ex is TargetInvocationException)
                {
                    if (((TargetInvocationException)ex).InnerException != null)
                        innerExceptionMessage = ((TargetInvocationException)ex).InnerException.Message;
                }
                throw new ConnectorException(innerExceptionMessage) { ConnectorInfo = exceptionConnectorInfo };
            }
        }

        /// <summary>
        /// Resolves the connector instance name through application package mappings. A null or
        /// empty list, no mapping whose NewConnectorName matches, or a null MappedConnectorName
        /// keeps the task's own name; more than one match makes SingleOrDefault throw
        /// InvalidOperationException, which the caller wraps as ConnectorException. Example: a
        /// mapping from "Sales" to "SalesLive" makes a task on "Sales" run on "SalesLive", while a
        /// task on "Hr" stays "Hr".
        /// </summary>
        private static string GetConnectorInstanceName(ConnectorTask connectorTask, List<SharedApplicationPackageConnector> appPackageConnectors)
        {
            if (appPackageConnectors == null || appPackageConnectors.Count == 0)
                return connectorTask.ConnectorInstanceName;

            var mappedConnectorName = appPackageConnectors.Where(conn => conn.NewConnectorName == connectorTask.ConnectorInstanceName)?.SingleOrDefault()?.MappedConnectorName;

            return mappedConnectorName ?? connectorTask.ConnectorInstanceName;
        }
    }
}
