/*
 * Unregisters the connector service named by the GUID in the request path. After authorization,
 * the stored record is loaded, its private key is decrypted to read the payload, and the payload
 * id must equal the path id. The configuration keys, the service record, its bound connectors and
 * its synchronization service are then removed in that order. A failure during removal still
 * yields a ServiceUnregistrationResponse with UnregistrationSuccessful false. Other failures get
 * an XML ErrorResponseMessage with status 575.
 */
using System;
using Elberix.Connector.Shared;
using Elberix.Connector.Shared.ServiceRegistration;
using ElbeRix.Cryptography;
using ElbeRix.Flow.Server.Extensions;
using ElbeRix.Flow.Server.SharedServices.ConnectorService;

using System.Linq;
using System.Web;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Server.API.Connector
{
    public class ConnectorServiceUnregistration : ConnectorBaseHandler
    {
        public override void ProcessRequest(HttpContext context)
        {
            try
            {
                if (!IsAuthorized(context))
                {
                    context.Response.StatusCode = 401;
                    return;
                }

                // Path contains service id
                Guid serviceId = Guid.Parse(context.Request.PathInfo.TrimStart('/'));

                var connectorSource = context.GetAppContext().MotherShip.DataSource.ConnectorSource;

                var service = connectorSource.GetConnectorServiceOrNull(serviceId);

                // An unknown id is refused before the body is read, since there is no stored key
                // to read it with.
                if (service == null)
                {
                    var noServiceResponse = new ErrorResponseMessage()
                    {
                        Code = ErrorCode.ConnectorServiceNotRegistered,
                        Message = "Unknown connector service, " + serviceId
                    };

                    context.Response.StatusCode = 575;
                    context.Response.ContentType = "application/xml";
                    ConnectorServiceMessage.WriteMessageToStream(context.Response.OutputStream, context.Request.IsSecureConnection, "", noServiceResponse);
                    return;
                }

                string privateKeyJwk = Crypto.DecryptStringAES(service.PrivateKey, Crypto.GetSharedSecret());

                var request = ConnectorServiceMessage.DeserializePayloadFromStream<ServiceUnregisterRequestMessage>(context.Request.InputStream, privateKeyJwk);

                // Refuses a payload for one service that was sent to another service's path, even
                // when the path service's key could read it.
                if (request.Id != service.Id)
                {
                    var wrongService = new ErrorResponseMessage()
                    {
                        Code = ErrorCode.ConnectorServiceNotRegistered,
                        Message = string.Format("Unregister for wrong service, {0} not equal to path {1}", serviceId, request.Id)
                    };

                    context.Response.StatusCode = 575;
                    context.Response.ContentType = "application/xml";
                    ConnectorServiceMessage.WriteMessageToStream(context.Response.OutputStream, context.Request.IsSecureConnection, "" , wrongService);
                    return;
                }

                ServiceUnregistrationResponse unregisterResponse;

                context.Response.ContentType = "application/xml";

                // If a removal step throws, the steps before it stay done and the later ones are
                // skipped. For example, a failure while deleting a connector leaves the service
                // record already deleted and the synchronization entry still present.
                try
                {
                    connectorSource.DeleteConfigurationKeys(service.Id);

                    connectorSource.DeleteConnectorService(service.Id);

                    connectorSource.GetConnectors().Where(c => c.ConnectorService == service.Id).ForEach(c => connectorSource.DeleteConnector(c.Name, c.Id));
                    
                    // Remove from SynchronizationServices
                    SynchronizationServiceProvider.RemoveConnectorService(service.Id);

                    unregisterResponse = new ServiceUnregistrationResponse() { UnregistrationSuccessful = true };
                }
                catch
                {
                    unregisterResponse = new ServiceUnregistrationResponse() { UnregistrationSuccessful = false };
                }

                context.Response.ContentType = "application/xml";

                // The reply is written with the service's own public key, read from the service
                // object loaded before the deletion.
                ConnectorServiceMessage.WriteMessageToStream(context.Response.OutputStream, context.Request.IsSecureConnection, service.ServicePublicKey, unregisterResponse);
            }
            catch (System.Exception ex)
            {
                ErrorResponseMessage connectorResponse =
                    new ErrorResponseMessage()
                    {
                        Code = ErrorCode.Unknown,
                        Message = ex.Message
                    };

                context.Response.StatusCode = 575;
                context.Response.ContentType = "application/xml";

                ConnectorServiceMessage.WriteMessageToStream(context.Response.OutputStream, context.Request.IsSecureConnection, "", connectorResponse);
            }
        }
    }
}
