/*
 * Turns connector service messages into bytes on a stream and back again. Writing serializes the
 * message with its type name, then wraps it with the correlation id. When a public key applies, it
 * also encrypts the payload under a new AES key that travels RSA-wrapped beside it. Reading parses
 * the envelope and decrypts only if the envelope carries a key. It then rebuilds the message, and
 * the binder limits which types may be created.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Elberix.Connector.Shared
{
    /// <summary>
    /// Reads and writes connector service messages: JSON with type names, in an envelope with the
    /// correlation id. Over plain HTTP, when the receiver's public key (a JWK) is known, the payload is
    /// encrypted with a fresh AES key that is itself encrypted with that RSA key (OAEP).
    /// </summary>
    public static class ConnectorServiceMessage
    {
        /// <summary>
        /// Auto writes $type wherever the runtime type differs from the declared one, which lets a
        /// derived message be read back through MessageBase.
        /// </summary>
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Auto,
            SerializationBinder = new OwnTypesBinder()
        };

        /// <summary>Type names in messages come from outside: only message types of this assembly are created.</summary>
        private class OwnTypesBinder : DefaultSerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // A type from any other assembly is refused by its assembly name; types of this
                // assembly still resolve through the default binder.
                if (assemblyName != typeof(MessageBase).Assembly.GetName().Name)
                    throw new JsonSerializationException("Type " + typeName + " is not a connector service message type.");
                return base.BindToType(assemblyName, typeName);
            }
        }

        private class Envelope
        {
            public Guid CorrelationId { get; set; }
            public string Key { get; set; }
            public string IV { get; set; }
            public string Payload { get; set; }
        }

        /// <summary>
        /// Declaring MessageBase as the type makes the serializer write the root's $type, so
        /// Deserialize can rebuild the concrete message.
        /// </summary>
        public static byte[] Serialize(MessageBase message) => Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(message, typeof(MessageBase), Settings));

        /// <summary>
        /// T only bounds the result: the $type in the JSON picks the class, and the cast throws if
        /// that class is not a T.
        /// </summary>
        public static T Deserialize<T>(byte[] data) => (T)JsonConvert.DeserializeObject(Encoding.UTF8.GetString(data), typeof(T), Settings);

        public static void WriteMessageToStream<T>(Stream stream, bool isSecureConnection, string publicKeyJwk, T message) where T : MessageBase
        {
            // Over a secure connection the key is dropped, so the payload goes only
            // Base64-encoded; the same happens on an insecure one when no key is given.
            var bytes = WriteEnvelope(message.CorrelationId, Serialize(message), !isSecureConnection ? publicKeyJwk : null);
            stream.Write(bytes, 0, bytes.Length);
        }

        internal static byte[] WriteEnvelope(Guid correlationId, byte[] payload, string publicKeyJwk)
        {
            var envelope = new Envelope { CorrelationId = correlationId };
            // Key and IV stay null here, and the reader tests Key to tell a plain envelope from an
            // encrypted one.
            if (string.IsNullOrEmpty(publicKeyJwk))
            {
                envelope.Payload = Convert.ToBase64String(payload);
            }
            else
            {
                using (var aes = Aes.Create())
                using (var rsa = new RSACryptoServiceProvider())
                {
                    // Each message gets its own AES key and IV. Only the key is RSA-wrapped; the
                    // IV goes as plain Base64.
                    aes.GenerateKey();
                    aes.GenerateIV();
                    rsa.ImportParameters(ReadJwk(publicKeyJwk));
                    using (var encryptor = aes.CreateEncryptor())
                    {
                        envelope.Payload = Convert.ToBase64String(encryptor.TransformFinalBlock(payload, 0, payload.Length));
                    }
                    // true selects OAEP padding, which the reader's Decrypt call matches.
                    envelope.Key = Convert.ToBase64String(rsa.Encrypt(aes.Key, true));
                    envelope.IV = Convert.ToBase64String(aes.IV);
                }
            }
            return Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(envelope));
        }

        public static T DeserializePayloadFromStream<T>(Stream stream, string privateKeyJwk) where T : MessageBase =>
            DeserializePayloadFromStream<T>(stream, () => privateKeyJwk);

        public static T DeserializePayloadFromStream<T>(Stream stream, Func<string> privateKeyJwk) where T : MessageBase =>
            Deserialize<T>(DeserializePayloadFromStream(stream, privateKeyJwk).Item2);

        public static Tuple<Guid, byte[]> DeserializePayloadFromStream(Stream stream, string privateKeyJwk) =>
            DeserializePayloadFromStream(stream, () => privateKeyJwk);

        /// <summary>The correlation id and the plain payload of the message in the stream; the private key is only asked for when the payload is encrypted.</summary>
        public static Tuple<Guid, byte[]> DeserializePayloadFromStream(Stream stream, Func<string> privateKeyJwk)
        {
            string text;
            using (var reader = new StreamReader(stream, Encoding.UTF8, true, 4096, true))
            {
                text = reader.ReadToEnd();
            }
            var envelope = JsonConvert.DeserializeObject<Envelope>(text);
            // A missing Payload decodes as no bytes instead of throwing.
            var payload = Convert.FromBase64String(envelope.Payload ?? string.Empty);
            if (!string.IsNullOrEmpty(envelope.Key))
            {
                using (var aes = Aes.Create())
                using (var rsa = new RSACryptoServiceProvider())
                {
                    // The key delegate is invoked only here, so a reader without a key can still
                    // take plain messages, while an encrypted one fails in ReadJwk.
                    rsa.ImportParameters(ReadJwk(privateKeyJwk()));
                    aes.Key = rsa.Decrypt(Convert.FromBase64String(envelope.Key), true);
                    aes.IV = Convert.FromBase64String(envelope.IV);
                    using (var decryptor = aes.CreateDecryptor())
                    {
                        payload = decryptor.TransformFinalBlock(payload, 0, payload.Length);
                    }
                }
            }
            return Tuple.Create(envelope.CorrelationId, payload);
        }

        /// <summary>RSA parameters of a JSON Web Key; the private parts are read when present.</summary>
        private static RSAParameters ReadJwk(string jwk)
        {
            if (string.IsNullOrEmpty(jwk)) throw new CryptographicException("The message is encrypted, but no key is known.");
            var key = JsonConvert.DeserializeObject<Dictionary<string, string>>(jwk);
            // Absent or null members stay null, so a public key fills only Modulus and Exponent.
            byte[] Part(string name) => key.TryGetValue(name, out var value) && value != null ? FromBase64Url(value) : null;
            return new RSAParameters
            {
                Modulus = Part("n"), Exponent = Part("e"), D = Part("d"), P = Part("p"), Q = Part("q"),
                DP = Part("dp"), DQ = Part("dq"), InverseQ = Part("qi")
            };
        }

        private static byte[] FromBase64Url(string value)
        {
            var text = value.Replace('-', '+').Replace('_', '/');
            // Base64url drops padding: a 6-character value gets (4 - 6 % 4) % 4 = 2 '=' signs, and
            // an 8-character value gets none.
            return Convert.FromBase64String(text.PadRight(text.Length + (4 - text.Length % 4) % 4, '='));
        }
    }
}
