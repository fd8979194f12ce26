/*
 * Lets the designer use an API connector's metadata service by going through the server instead of
 * connecting to it. Each GetMetadataService call builds a client that turns every expression-style
 * call into an HTTP post through AdminCaller. The client takes the method name and first argument
 * out of the expression, serializes and encrypts that argument, and posts it with the connector's
 * type and id. It then decodes, decrypts and deserializes the answer. Both directions use the same
 * connector secret, which is fetched on every call.
 */
using System;
using System.IO;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using ElbeRix.Cryptography;
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.ApiConnector.WebServiceApi.WcfRuntime;
using ElbeRix.Flow.Client;
using ElbeRix.Flow.Client.Admin;

namespace ElbeRix.Flow.Designer
{
    /// <summary>
    /// Reaches an API connector's metadata service through the server: each call goes to the
    /// server's ConnectorMetadata handler named after the called method, with the request and the
    /// answer written by the data-contract serializer, encrypted with the connector secret.
    /// </summary>
    public class ApiConnectorServiceFactory : IApiConnectorServiceFactory
    {
        private readonly IFlowSession session;

        public ApiConnectorServiceFactory(IFlowSession session)
        {
            this.session = session;
        }

        /// <summary>
        /// Each client gets a new AdminCaller and bus state built from the session, so clients
        /// share only the session.
        /// </summary>
        public IWcfClient<IApiConnectorMetadataService> GetMetadataService(ApiConnectorBase connector)
            => new ServerMetadataClient(new AdminCaller(session, new ServerBusState(session.Translations)), connector);

        private class ServerMetadataClient : IWcfClient<IApiConnectorMetadataService>
        {
            private readonly AdminCaller caller;
            private readonly ApiConnectorBase connector;

            public ServerMetadataClient(AdminCaller caller, ApiConnectorBase connector)
            {
                this.caller = caller;
                this.connector = connector;
            }

            public TResult Call<TResult>(Expression<Func<IApiConnectorMetadataService, TResult>> call)
            {
                // Only a body that is a single method call, such as s => s.Method(request), works:
                // any other body fails this cast, and only the first argument is sent.
                var method = (MethodCallExpression)call.Body;
                // Wrapping the argument in a parameterless lambda and running it evaluates
                // whatever was written there, for example a captured local, to the actual request
                // object.
                var request = Expression.Lambda(method.Arguments[0]).Compile().DynamicInvoke();
                var secret = Crypto.GetSharedSecret(Crypto.SharedSecret.Connector);
                // The handler path is the method name appended to the prefix, so a call to Foo
                // posts to …ConnectorMetadataFoo; the post is waited on synchronously.
                var answer = caller.PostData<string>("api/ConnectorMetadata/ConnectorMetadata" + method.Method.Name,
                        stream =>
                        {
                            Crypto.EncryptStream(secret, stream, s => new NetDataContractSerializer().WriteObject(s, request), true, true);
                            return System.Threading.Tasks.Task.CompletedTask;
                        },
                        AdminCaller.Param("CONNECTOR_TYPE", connector.GetType().FullName),
                        AdminCaller.Param("CONNECTOR_ID", connector.ConnectorId ?? Guid.Empty))
                    .GetAwaiter().GetResult();
                // A null or empty answer returns default(TResult), for example null for a
                // reference type, without decrypting anything.
                if (string.IsNullOrEmpty(answer))
                {
                    return default;
                }

                var result = default(TResult);
                // The answer arrives as Base64 text of the encrypted bytes.
                using (var input = new MemoryStream(Convert.FromBase64String(answer)))
                {
                    Crypto.DecryptStream(secret, input, s => result = (TResult)new NetDataContractSerializer().Deserialize(s), true, true);
                }

                return result;
            }

            /// <summary>
            /// Nothing is held open between calls, so there is nothing to release.
            /// </summary>
            public void Dispose()
            {
            }
        }
    }
}
