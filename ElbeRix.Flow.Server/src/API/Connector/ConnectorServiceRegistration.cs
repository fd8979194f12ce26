/*
 * Registers or re-registers a connector service that calls in over HTTP. The request is
 * authorized, the service id is read from the path, and the encrypted payload is read with that
 * service's stored private key. An unknown id gets a new record with a fresh RSA key pair, and a
 * known one has its synchronization service reset. After a license check, the record is filled
 * from the request, stored with its configuration keys and added to
 * SynchronizationServiceProvider. The reply lists the poll and response endpoints and is written
 * with the connector's own public key. Failures get an XML ErrorResponseMessage with status 575,
 * except a failed authorization, which gets a bare 401.
 */
using System.Linq;
using System.Web;
using Elberix.Connector.Shared;
using Elberix.Connector.Shared.ServiceRegistration;
using ElbeRix.Cryptography;
using ElbeRix.Flow.Connector;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Extensions;
using ElbeRix.Flow.Server.SharedServices.ConnectorService;
using ElbeRix.Framework.Util;
using System;
using System.Threading;

namespace ElbeRix.Flow.Server.API.Connector
{
    /// <summary>
    /// Async handler: all registration work is in ProcessRequestAsync, and the synchronous
    /// DoProcessRequest hook does nothing.
    /// </summary>
    public class ConnectorServiceRegistration : ConnectorBaseHandlerAsync
    {
        public override async System.Threading.Tasks.Task ProcessRequestAsync(HttpContext context)
        {
            try
            {
                // Checked before anything is read, so an unauthorized caller gets only the 401
                // status with no body.
                if (!IsAuthorized(context))
                {
                    context.Response.StatusCode = 401;
                    return;
                }

                var appContext = context.GetAppContext();

                var connectorSource = appContext.MotherShip.DataSource.ConnectorSource;

                // The path info carries the service id, as in '/{guid}'. A path that is not a GUID
                // makes Guid.Parse throw a FormatException, which the general catch answers with
                // an Unknown error and status 575.
                Guid serviceId = Guid.Parse(context.Request.PathInfo.TrimStart('/'));

                var service = connectorSource.GetConnectorServiceOrNull(serviceId);

                string privateKeyJwk = string.Empty;

                // Only a service already on record has a private key to read the payload with; for
                // a first registration no key is decrypted and the payload reader is given an
                // empty key string.
                if (service != null)
                {
                    // The stored private key is kept AES-encrypted under the shared secret and is
                    // decrypted only for this request.
                    privateKeyJwk = Crypto.DecryptStringAES(service.PrivateKey, Crypto.GetSharedSecret());
                }

                var request = ConnectorServiceMessage.DeserializePayloadFromStream<ServiceRegistrationRequestMessage>(context.Request.InputStream, privateKeyJwk);

                // The lookup is repeated with the id inside the payload, because that id, not the
                // path id, decides whether this is a new or a known service.
                service = connectorSource.GetConnectorServiceOrNull(request.Id);

                // A known service may only be updated through the id whose key read the payload.
                if (service != null && request.Id != serviceId)
                {
                    // Thrown so that the matching catch below answers ServiceNotRegistered with
                    // 'Re-register.'; for example, a payload naming known service A sent to the
                    // path of service B is refused even though B's key read it.
                    throw new System.Security.Cryptography.CryptographicException();
                }

                if (service == null)
                {
                    // A new service gets a fresh RSA key pair: the private half, as XML with
                    // private parameters, is stored AES-encrypted under the shared secret, and the
                    // public half is returned to the connector as ServerPublicKey.
                    var rsaKeyHandler = System.Security.Cryptography.RSA.Create();
                    
                    service = new ServerConnectorService
                    {
                        PrivateKey = Crypto.EncryptStringAES(rsaKeyHandler.ToXmlString(true), Crypto.GetSharedSecret()),
                        PublicKey = rsaKeyHandler.ToXmlString(false),
                        Id = request.Id
                    };
                }
                else
                {
                    // A registered service is restarted. Reset synchronization services for this service.
                    var synchronizationServices = SynchronizationServiceProvider.SynchronizationServices.FirstOrDefault(s => s.ConnectorService == service.Id);

                    // Only the first synchronization service with this id is reset. The reset
                    // happens before the license check, so it also takes place when the
                    // registration is then refused.
                    synchronizationServices?.Reset();
                }

                // FlowServer: Get license
                var serverLicense = appContext.MotherShip.ServerLicense.ServerUsageRights;

                // Check for license for connector
                string speciesToCheckForLicense = request.Species;

                // Use database as license species for database connector
                if (ConnectorConstants.ConnectorServiceDatabaseSpecies.Contains(request.Species))
                {
                    // Every species listed as a database species is licensed under the single
                    // entry 'database'. For example, a request whose species is in
                    // ConnectorServiceDatabaseSpecies passes if the license has a licensed
                    // 'database' entry. Without a direct licensed match, a licensed
                    // 'CustomConnector' entry or a known XML connector of this species still lets
                    // the registration through.
                    speciesToCheckForLicense = "database";
                }

                // If no license for the connector, refuse the connector service.
                if (!serverLicense.LicenseConnectorInfos.Any(a => a.IsLicensed && a.Species == speciesToCheckForLicense))
                {
                    // If custom connector we check the license for the custom connector.
                    bool isLicensed = serverLicense.LicenseConnectorInfos?.FirstOrDefault(c => c.Species == "CustomConnector" && c.IsLicensed) != null;

                    // If this connector is not an XML connector and it is not licensed
                    if (!appContext.MotherShip.XmlConnectorInfoProvider.GetAllXmlConnectorsInfo().Any(c => c.Species == speciesToCheckForLicense) && !isLicensed)
                    {
                        // Reached only when all three license routes fail. Nothing is stored or
                        // added, and the error is written with an empty key.
                        var noLicenseResponse = new ErrorResponseMessage()
                        {
                            Code = ErrorCode.ConnectorLicenseLimitation,
                            Message = "No license for connector of type '" + request.Species + "'"
                        };
                        context.Response.ContentType = "application/xml";
                        ConnectorServiceMessage.WriteMessageToStream(context.Response.OutputStream, context.Request.IsSecureConnection , "", noLicenseResponse);
                        context.Response.StatusCode = 575;
                        return;
                    }
                }

                // Each registration overwrites these fields from the request, so a restarted
                // connector can change its endpoints, version and keys. IsLocalService comes from
                // the HTTP request itself, not from the payload.
                service.DisplayName = request.DisplayName;
                service.Version = request.Version;
                service.IsLocalService = context.Request.IsLocal;
                service.PreferHttpApi = request.PreferHttpApi;
                service.ExecutionEndpoint = request.ExecutionEndpoint;
                service.ConfigurationEndpoint = request.ConfigurationEndpoint;
                service.MiscellaneousEndpoint = request.MiscellaneousEndpoint;
                // Local server time of this registration.
                service.LastContact = DateTime.Now;
                service.Species = request.Species;
                service.MetadataEndpoint = request.MetadataEndpoint;
                service.Description = request.Description;
                service.MachineName = request.MachineName;
                service.CanTestCredentials = request.CanTestCredentials;
                // The connector's own public key; both this registration reply and the
                // unregistration reply are written with it.
                service.ServicePublicKey = request.PublicKey;
                // The API key is stored AES-encrypted under the shared secret, like the private
                // key.
                service.ApiKey = Crypto.EncryptStringAES(request.ApiKey, Crypto.GetSharedSecret());
                service.ApiKeyHeader = request.ApiKeyHeader;
                service.DesignEndpoint = request.DesignEndpoint;
                service.IPCNamedPipe = request.IPCNamedPipe;
                service.SupportsOutOfProcessManagement = request.SupportsOutOfProcessManagement;
                service.SupportsDesignChannel = request.SupportsDesignChannel;

                // Persists the record and its configuration keys and adds a synchronization
                // service. An exception here skips the reply and goes to the general catch.
                RegisterConnectorService(connectorSource, service, request);

                // Each endpoint is the request URL with the handler name swapped. For example,
                // '.../ConnectorServiceRegistration/{id}' becomes
                // '.../ConnectorExecutionPoll/{id}', keeping the host, path info and query string.
                ServiceRegistrationResponseMessage response = new ServiceRegistrationResponseMessage
                {
                    RegistrationSuccessful = true,
                    UnregisterEndpoint = context.Request.Url.OriginalString.Replace("ConnectorServiceRegistration", "ConnectorServiceUnregistration"),
                    ConfigurationUpdateRequestEndpoint = context.Request.Url.OriginalString.Replace("ConnectorServiceRegistration", "ConnectorConfigurationPoll"),
                    ConfigurationUpdateResponseEndpoint = context.Request.Url.OriginalString.Replace("ConnectorServiceRegistration", "ConnectorConfigurationChangeResponse"),
                    ConfigurationUpdateEndpoint = context.Request.Url.OriginalString.Replace("ConnectorServiceRegistration", "ConnectorConfigurationChange"),
                    MetadataRequestEndpoint = context.Request.Url.OriginalString.Replace("ConnectorServiceRegistration", "ConnectorMetadataPoll"),
                    MetadataResponseEndpoint = context.Request.Url.OriginalString.Replace("ConnectorServiceRegistration", "ConnectorMetadataResponse"),
                    ExecutionRequestEndpoint = context.Request.Url.OriginalString.Replace("ConnectorServiceRegistration", "ConnectorExecutionPoll"),
                    ExecutionResponseEndpoint = context.Request.Url.OriginalString.Replace("ConnectorServiceRegistration", "ConnectorExecutionResponse"),
                    MiscellaneousRequestEndpoint = context.Request.Url.OriginalString.Replace("ConnectorServiceRegistration", "ConnectorMiscOperationPoll"),
                    MiscellaneousResponseEndpoint = context.Request.Url.OriginalString.Replace("ConnectorServiceRegistration", "ConnectorMiscOperationResponse"),
                    DesignRequestEndpoint = context.Request.Url.OriginalString.Replace("ConnectorServiceRegistration", "ConnectorDesignPoll"),
                    DesignResponseEndpoint = context.Request.Url.OriginalString.Replace("ConnectorServiceRegistration", "ConnectorDesignResponse"),
                    ServerName = appContext.MotherShip.ServerConfiguration.InstallationName,
                    ServerVersion = AssemblyUtil.GetAssemblyVersion(GetType()).VersionInfo,
                    ServerPublicKey = service.PublicKey
                };
                                
                // Legacy configurations are sent only to a local service that is the sole local
                // one of its species. For example, a second local service of the same species gets
                // none.
                if (service.IsLocalService && !connectorSource.GetConnectorServices().Where(c => c.Species == service.Species && c.IsLocalService && c.Id != service.Id).Any())
                {
                    var legacyConfigurations = new System.Collections.Generic.List<LegacyConnectorConfiguration>();
                    
                    // Picks the connectors of this species that are not bound to a connector
                    // service.
                    foreach (var connector in connectorSource.GetConnectors().Where(c => !c.IsConnectorService && c.Species == service.Species))
                    {
                        var legacyConfigurationDictionary = new System.Collections.Generic.Dictionary<string, string>();
                        
                        foreach (var configKey in connector.Configuration)
                        {
                            // Stored values may be AES-encrypted or plain; a value that fails to
                            // decrypt is passed on exactly as stored.
                            try
                            {
                                string value = Crypto.DecryptStringAES(configKey.Value, Crypto.GetSharedSecret());
                                legacyConfigurationDictionary.Add(configKey.Key, value);
                            }
                            catch
                            {
                                legacyConfigurationDictionary.Add(configKey.Key, configKey.Value);
                            }
                        }
                        
                        legacyConfigurations.Add(new LegacyConnectorConfiguration
                        {
                            Name = connector.Name,
                            Configuration = legacyConfigurationDictionary
                        });
                    }
                    
                    // Left unset for every service that does not meet the condition above.
                    response.LegacyConnectorConfigurations = legacyConfigurations.ToArray();
                }

                context.Response.StatusCode = 200;
                context.Response.ContentType = "application/xml";
                // The reply is written before the named-pipe test, so the test result never
                // changes what the connector receives.
                ConnectorServiceMessage.WriteMessageToStream(context.Response.OutputStream,context.Request.IsSecureConnection, service.ServicePublicKey, response);

                // If the connector uses a named pipe for out of process management, do a connection test and disable it if it fails
                if (!string.IsNullOrWhiteSpace(service.IPCNamedPipe))
                {
                    try
                    {
                        // A temporary synchronization service with a fixed session name gives the
                        // design session a channel for one GET_SERVICE_STATUS round trip.
                        var synchronizationService = new SynchronizationService(service.Id, "temporaryTestSession");

                        using (var session = new DesignSession(service, synchronizationService))
                        {
                            RelayMessage message = new RelayMessage();
                            message.AddMessage(new Elberix.Connector.Shared.Misc.MiscOperationRequestMessage
                            {
                                CorrelationId = Guid.NewGuid(),
                                Request = new Elberix.Connector.Shared.Misc.Requests.GetServiceStatusRequest(),
                                Operation = Elberix.Connector.Shared.Misc.MiscOperation.GET_SERVICE_STATUS
                            });

                            session.RequestMessage = message;
                            session.CorrelationId = message.CorrelationId;

                            // The status reply must arrive within ten seconds. A timeout or any
                            // other exception in this block clears IPCNamedPipe on the service
                            // object.
                            var cancellationTokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(10));

                            await session.WaitForResponseOrThrowAsync(cancellationTokenSource.Token);
                        }
                    }
                    catch
                    {
                        service.IPCNamedPipe = string.Empty;
                    }
                }
            }
            catch (System.Security.Cryptography.CryptographicException)
            {
                // Any CryptographicException raised in the try, including the id mismatch above,
                // is answered with ServiceNotRegistered so that the connector registers again.
                ErrorResponseMessage connectorResponse =
                    new ErrorResponseMessage()
                    {
                        Code = ErrorCode.ServiceNotRegistered,
                        Message = "Re-register."
                    };

                context.Response.ContentType = "application/xml";

                ConnectorServiceMessage.WriteMessageToStream(context.Response.OutputStream, context.Request.IsSecureConnection , "", connectorResponse);

                context.Response.StatusCode = 575;
            }
            catch (System.Exception ex)
            {
                // Any other failure, such as a malformed path id, returns the exception's own
                // message under ErrorCode.Unknown.
                ErrorResponseMessage connectorResponse =
                    new ErrorResponseMessage()
                    {
                        Code = ErrorCode.Unknown,
                        Message = ex.Message
                    };

                context.Response.ContentType = "application/xml";

                ConnectorServiceMessage.WriteMessageToStream(context.Response.OutputStream, context.Request.IsSecureConnection , "",  connectorResponse);

                context.Response.StatusCode = 575;
            }
        }

        /// <summary>
        /// Stores the service first, then its configuration keys tagged with the service id. A
        /// synchronization service is added only if none exists for this id, so a re-registration
        /// does not create a duplicate. A null ConfigurationKeys makes Select throw after the
        /// service itself is already stored.
        /// </summary>
        static void RegisterConnectorService(IConnectorSource connectorSource, ServerConnectorService service, ServiceRegistrationRequestMessage request)
        {
            connectorSource.StoreOrUpdateConnectorService(service);

            connectorSource.StoreOrUpdateConfigurationKeys(request.ConfigurationKeys.Select(
                                                                      ck => new ServerConnectorConfigurationKey
                                                                      {
                                                                          Id = ck.Id,
                                                                          ParentId = ck.ParentId,
                                                                          DefaultValue = ck.DefaultValue,
                                                                          DisplayName = ck.DisplayName,
                                                                          AllowedValues = ck.AllowedValues,
                                                                          ConnectorService = service.Id,
                                                                          Type = ck.Type,
                                                                          Optional = ck.Optional,
                                                                          Order = ck.Order
                                                                      })
                                                                  .ToList());

            if (SynchronizationServiceProvider.SynchronizationServices.All(s => s.ConnectorService != service.Id))
            {
                SynchronizationServiceProvider.AddConnectorService(service.Id, service.DisplayName);
            }
        }

        /// <summary>
        /// Completes at once; the registration work lives in ProcessRequestAsync.
        /// </summary>
        protected override System.Threading.Tasks.Task DoProcessRequest(HttpContext context)
        {
            return System.Threading.Tasks.Task.CompletedTask;
        }
    }
}
