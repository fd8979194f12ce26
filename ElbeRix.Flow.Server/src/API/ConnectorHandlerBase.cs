/*
 * Serves as the base for connector endpoints that exchange encrypted payloads over authenticated
 * POST. Request bodies are decrypted with the connector shared secret and deserialized with
 * NetDataContractSerializer. Responses are serialized, encrypted with the same secret and returned
 * as a Base64 string.
 */
using System;
using System.Runtime.Serialization;
using System.Web;
using ElbeRix.Cryptography;
using ElbeRix.Flow.Communication;

namespace ElbeRix.Flow.Server.API
{
    public abstract class ConnectorHandlerBase<TRequest, TResponse> : AsyncAuthenticatedPostHandler<String> 
        where TRequest : class
        where TResponse : class
    {
        protected ConnectorHandlerBase(Communication.DC.SharedAccessLevel accessLevel) : base(accessLevel)
        {
        }

        protected static TRequest ParseRequest(System.IO.Stream stream)
        {
            var serializer = new NetDataContractSerializer();
            TRequest request = null;
            // The as cast yields null when the decrypted object is not a TRequest, so a type
            // mismatch gives the caller null rather than an exception.
            Crypto.DecryptStream(Crypto.GetSharedSecret(Crypto.SharedSecret.Connector), stream, s => request = serializer.Deserialize(s) as TRequest, true, true);
            return request;
        }

        protected static FlowServerResponse<string> GetResponseAsBase64String(TResponse theResponse)
        {
            var serializer = new NetDataContractSerializer();
            using (var memoryStream = new System.IO.MemoryStream())
            {
                Crypto.EncryptStream(Crypto.GetSharedSecret(Crypto.SharedSecret.Connector), memoryStream, stream => serializer.WriteObject(stream, theResponse), true, true);

                // The returned string becomes a FlowServerResponse<string> through an implicit
                // conversion.
                return Convert.ToBase64String(memoryStream.ToArray());
            }
        }
    }
}
