/*
 * Holds the OPC UA client configuration of a connector and stores its identity and application
 * settings only in encrypted form. Those two objects are excluded from data-contract
 * serialization. Before serializing, each is written with NetDataContractSerializer into a stream
 * wrapped by Crypto.EncryptStream, and the bytes are kept in the byte-array members. After
 * deserializing, the bytes go back through Crypto.DecryptStream, and a nested binder limits which
 * assemblies types may come from. The application settings can also be loaded from, or saved to,
 * an OPC UA configuration file.
 */
using ElbeRix.Cryptography;
using Opc.Ua;
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Connector.OPCUA.Configuration
{
    public class OPCUAApplicationConfiguration : ConnectorConfigurationSubSection
    {
        [DataMember]
        [Browsable(false)]
        public byte[] EncryptedAndCompressedApplicationConfiguration { get; set; }

        [DataMember]
        [Browsable(false)]
        public byte[] EncryptedAndCompressedIdentityConfiguration { get; set; }

        [DataMember]
        [Browsable(false)]
        public string LastSavedTimeStamp { get; set; }


        [DisplayName("Enable tracing")]
        public BooleanMode EnableTracingMode
        {
            get
            {
                // Only the exact string "Yes" gives Yes; "yes", "No" or any other text gives No,
                // and a null EnableTracing throws.
                return EnableTracing.Equals("Yes") ? BooleanMode.Yes : BooleanMode.No;
            }
            set
            {
                // BooleanMode.Yes is stored as "Yes", which is the text the getter checks for.
                this.EnableTracing = value.ToString();
            }
        }

        [OnSerializing]
        public void OnSerializing(StreamingContext context)
        {
            // Whole seconds since the Unix epoch in UTC, stored as decimal text.
            LastSavedTimeStamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
            ///IDENTITY CONFIGURATION
            using (var applicationConfigurationMemoryStream = new MemoryStream())
            {
                // The callback writes the identity object into the stream supplied by
                // EncryptStream. Only after EncryptStream returns is the memory stream copied out.
                Crypto.EncryptStream(Crypto.GetSharedSecret(Crypto.SharedSecret.Bytes1to32), applicationConfigurationMemoryStream, (stream1) =>
                {
                    var serializer = new NetDataContractSerializer();
                    serializer.Serialize(stream1, IdentityConfiguration);
                }, true);
                // ToArray copies the whole buffer whatever the current position is.
                EncryptedAndCompressedIdentityConfiguration = applicationConfigurationMemoryStream.ToArray();
            }

            ///APPLICATION CONFIGURATION
            using (var applicationConfigurationMemoryStream = new MemoryStream())
            {
                // This repeats the identity step for the application settings, using the same
                // shared secret, so both arrays must be read back with that secret.
                Crypto.EncryptStream(Crypto.GetSharedSecret(Crypto.SharedSecret.Bytes1to32), applicationConfigurationMemoryStream, (stream1) =>
                {
                    var serializer = new NetDataContractSerializer();
                    serializer.Serialize(stream1, ApplicationConfiguration);
                }, true);
                EncryptedAndCompressedApplicationConfiguration = applicationConfigurationMemoryStream.ToArray();
            }
        }

        /// <summary>
        /// This runs after the data members are populated. If either byte array is missing, the
        /// MemoryStream constructor throws ArgumentNullException.
        /// </summary>
        [OnDeserialized]
        public void OnDeserialized(StreamingContext context)
        {
            ///IDENTITY CONFIGURATION
            using (var applicationConfigurationMemoryStream = new MemoryStream(EncryptedAndCompressedIdentityConfiguration))
            {
                applicationConfigurationMemoryStream.Position = 0;
                Crypto.DecryptStream(Crypto.GetSharedSecret(Crypto.SharedSecret.Bytes1to32), applicationConfigurationMemoryStream, (stream) =>
                {
                    var serializer = new NetDataContractSerializer { Binder = new ConfigurationTypesBinder() };
                    // Because of "as", an object of any other type leaves IdentityConfiguration
                    // null instead of throwing.
                    IdentityConfiguration = serializer.ReadObject(stream) as IdentityConfiguration;
                }, true);
                // The bytes are cleared once they are decoded, so the live object is the only copy
                // until the next OnSerializing rebuilds it.
                EncryptedAndCompressedIdentityConfiguration = null;
            }


            ///APPLICATION CONFIGURATION
            using (var applicationConfigurationMemoryStream = new MemoryStream(EncryptedAndCompressedApplicationConfiguration))
            {
                applicationConfigurationMemoryStream.Position = 0;
                Crypto.DecryptStream(Crypto.GetSharedSecret(Crypto.SharedSecret.Bytes1to32), applicationConfigurationMemoryStream, (stream) =>
                {
                    var serializer = new NetDataContractSerializer { Binder = new ConfigurationTypesBinder() };
                    ApplicationConfiguration = serializer.ReadObject(stream) as ApplicationConfigurationWrapper;
                }, true);
                EncryptedAndCompressedApplicationConfiguration = null;
            }
        }

        public void LoadApplicationConfigurationFromFile(FileInfo fileInfo)
        {
            // The load runs on a pool thread and this method blocks until it finishes, which keeps
            // the method synchronous for its callers.
            var appConfiguration = Task.Run(() => Opc.Ua.ApplicationConfiguration.Load(fileInfo, ApplicationType.Client, null)).GetAwaiter().GetResult();
            ApplicationConfiguration = new ApplicationConfigurationWrapper(appConfiguration);
        }

        public void SaveApplicationConfigurationToFile(string filePath)
        {
            // The wrapper is converted back to the OPC UA stack type, because that type does the
            // saving.
            ApplicationConfiguration.ToOPC().SaveToFile(filePath);
        }

        [DisplayName("Identity")]
        [CustomEditor(typeof(IdentityConfigurationEditor), "", "IdentityConfiguration")]
        [IgnoreDataMember]
        public IdentityConfiguration IdentityConfiguration { get; set; } = new IdentityConfiguration();

        [DisplayName("Application")]
        [CustomEditor(typeof(ApplicationConfigurationEditor), "", "ApplicationConfiguration")]
        [IgnoreDataMember]
        public ApplicationConfigurationWrapper ApplicationConfiguration { get; set; } = new ApplicationConfigurationWrapper(null);

        [DisplayName("Default session")]
        [CustomEditor(typeof(SessionConfigurationEditor), "", "SessionConfiguration")]
        public SessionConfiguration DefaultSessionConfiguration { get; set; } = new SessionConfiguration();

        [DataMember]
        [Browsable(false)]
        public string EnableTracing { get; set; } = "No";

        /// <summary>
        /// The stored configurations hold only types of this connector and of the OPC UA stack, so
        /// reading them creates no type from any other assembly.
        /// </summary>
        private class ConfigurationTypesBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Only the simple name is compared, so a version, culture or key in the full
                // assembly name does not stop a match.
                var name = new AssemblyName(assemblyName).Name;
                var assembly = new[] { typeof(OPCUAApplicationConfiguration).Assembly, typeof(Opc.Ua.ApplicationConfiguration).Assembly }
                    .FirstOrDefault(a => a.GetName().Name == name);
                if (assembly == null)
                {
                    // Any other assembly aborts the read in OnDeserialized with this exception.
                    throw new SerializationException("Type " + typeName + " is not an OPC UA configuration type.");
                }
                // With throwOnError set to true, a type name the allowed assembly lacks throws
                // instead of returning null.
                return assembly.GetType(typeName, true);
            }
        }
    }
}
