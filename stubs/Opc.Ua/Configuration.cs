// Stand-in for the OPC UA .NET SDK (Opc.Ua.Core, Opc.Ua.Configuration): the application configuration (saved and
// loaded as XML by DataContractSerializer), certificate identifiers and stores, user identities, endpoints and the
// ApplicationInstance certificate check. No certificates are created; the stand-in server accepts clients without one.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using System.Xml;

namespace Opc.Ua
{
    public enum ApplicationType
    {
        Server = 0,
        Client = 1,
        ClientAndServer = 2,
        DiscoveryServer = 3
    }

    [Flags]
    public enum CertificateValidationOptions
    {
        Default = 0,
        SuppressCertificateExpired = 1,
        SuppressHostNameInvalid = 2,
        SuppressRevocationStatusUnknown = 8,
        CheckRevocationStatusOnline = 16,
        CheckRevocationStatusOffline = 32,
        TreatAsInvalid = 64
    }

    [DataContract(Namespace = Namespaces.OpcUaConfig)]
    public class ApplicationConfiguration
    {
        [DataMember(Order = 1)]
        public string ApplicationName { get; set; }

        [DataMember(Order = 2)]
        public string ApplicationUri { get; set; }

        [DataMember(Order = 3)]
        public string ProductUri { get; set; }

        [DataMember(Order = 4)]
        public ApplicationType ApplicationType { get; set; }

        [DataMember(Order = 5)]
        public SecurityConfiguration SecurityConfiguration { get; set; } = new SecurityConfiguration();

        [DataMember(Order = 6)]
        public TransportConfigurationCollection TransportConfigurations { get; set; } = new TransportConfigurationCollection();

        [DataMember(Order = 7)]
        public TransportQuotas TransportQuotas { get; set; }

        [DataMember(Order = 8)]
        public ClientConfiguration ClientConfiguration { get; set; }

        [DataMember(Order = 9)]
        public TraceConfiguration TraceConfiguration { get; set; }

        [DataMember(Order = 10)]
        public bool DisableHiResClock { get; set; }

        /// <summary>Checks that the sections an application of the type needs are there and fills missing defaults.</summary>
        public Task Validate(ApplicationType applicationType)
        {
            if (string.IsNullOrEmpty(ApplicationName))
            {
                throw new ServiceResultException(StatusCodes.BadConfigurationError, "ApplicationName must be specified.");
            }
            if (SecurityConfiguration == null)
            {
                throw new ServiceResultException(StatusCodes.BadConfigurationError, "SecurityConfiguration must be specified.");
            }
            if (SecurityConfiguration.ApplicationCertificate == null)
            {
                throw new ServiceResultException(StatusCodes.BadConfigurationError, "ApplicationCertificate must be specified.");
            }
            if ((applicationType == ApplicationType.Client || applicationType == ApplicationType.ClientAndServer) && ClientConfiguration == null)
            {
                throw new ServiceResultException(StatusCodes.BadConfigurationError, "ClientConfiguration must be specified for a client.");
            }
            ApplicationType = applicationType;
            if (string.IsNullOrEmpty(ApplicationUri))
            {
                ApplicationUri = "urn:localhost:" + ApplicationName;
            }
            TransportQuotas = TransportQuotas ?? new TransportQuotas();
            TraceConfiguration = TraceConfiguration ?? new TraceConfiguration();
            return Task.CompletedTask;
        }

        public static Task<ApplicationConfiguration> Load(FileInfo file, ApplicationType applicationType, Type systemType)
        {
            using (var stream = file.OpenRead())
            {
                var configuration = (ApplicationConfiguration)new DataContractSerializer(systemType ?? typeof(ApplicationConfiguration)).ReadObject(stream);
                configuration.ApplicationType = applicationType;
                return Task.FromResult(configuration);
            }
        }

        public void SaveToFile(string filePath)
        {
            using (var writer = XmlWriter.Create(filePath, new XmlWriterSettings { Indent = true }))
            {
                new DataContractSerializer(GetType()).WriteObject(writer, this);
            }
        }
    }

    [DataContract(Namespace = Namespaces.OpcUaConfig)]
    public class SecurityConfiguration
    {
        [DataMember(Order = 1)]
        public CertificateIdentifier ApplicationCertificate { get; set; }

        [DataMember(Order = 2)]
        public CertificateTrustList TrustedIssuerCertificates { get; set; }

        [DataMember(Order = 3)]
        public CertificateTrustList TrustedPeerCertificates { get; set; }

        [DataMember(Order = 4)]
        public CertificateTrustList HttpsIssuerCertificates { get; set; }

        [DataMember(Order = 5)]
        public CertificateTrustList TrustedHttpsCertificates { get; set; }

        [DataMember(Order = 6)]
        public CertificateTrustList UserIssuerCertificates { get; set; }

        [DataMember(Order = 7)]
        public CertificateTrustList TrustedUserCertificates { get; set; }

        [DataMember(Order = 8)]
        public CertificateStoreIdentifier RejectedCertificateStore { get; set; }

        [DataMember(Order = 9)]
        public bool AutoAcceptUntrustedCertificates { get; set; }

        [DataMember(Order = 10)]
        public string UserRoleDirectory { get; set; }

        [DataMember(Order = 11)]
        public bool RejectSHA1SignedCertificates { get; set; } = true;

        [DataMember(Order = 12)]
        public ushort MinimumCertificateKeySize { get; set; } = 2048;

        [DataMember(Order = 13)]
        public bool AddAppCertToTrustedStore { get; set; } = true;

        [DataMember(Order = 14)]
        public bool SendCertificateChain { get; set; }

        [DataMember(Order = 15)]
        public int NonceLength { get; set; } = 32;
    }

    [DataContract(Namespace = Namespaces.OpcUaConfig)]
    [KnownType(typeof(CertificateTrustList))]
    public class CertificateStoreIdentifier
    {
        [DataMember(Order = 1)]
        public string StoreType { get; set; }

        [DataMember(Order = 2)]
        public string StorePath { get; set; }

        [DataMember(Order = 3)]
        public CertificateValidationOptions ValidationOptions { get; set; }

        public override string ToString() => StorePath;
    }

    [DataContract(Namespace = Namespaces.OpcUaConfig)]
    public class CertificateTrustList : CertificateStoreIdentifier
    {
        [DataMember(Order = 4)]
        public CertificateIdentifierCollection TrustedCertificates { get; set; } = new CertificateIdentifierCollection();
    }

    /// <summary>Names a certificate by raw data, thumbprint or subject in a Directory or X509Store store.</summary>
    [DataContract(Namespace = Namespaces.OpcUaConfig)]
    public class CertificateIdentifier
    {
        private X509Certificate2 _certificate;

        [DataMember(Order = 1)]
        public string StoreType { get; set; }

        [DataMember(Order = 2)]
        public string StorePath { get; set; }

        [DataMember(Order = 3)]
        public string SubjectName { get; set; }

        [DataMember(Order = 4)]
        public string Thumbprint { get; set; }

        [DataMember(Order = 5)]
        public byte[] RawData { get; set; }

        [DataMember(Order = 6)]
        public CertificateValidationOptions ValidationOptions { get; set; }

        /// <summary>The certificate from RawData, else the one found in the store (null when there is none).</summary>
        public X509Certificate2 Certificate
        {
            get => _certificate ?? (RawData != null && RawData.Length > 0 ? _certificate = new X509Certificate2(RawData) : null);
            set => _certificate = value;
        }

        /// <summary>Looks the certificate up in its store by thumbprint or subject name.</summary>
        public X509Certificate2 Find()
        {
            // Returns the certificate synchronously, unlike the SDK, whose Find is asynchronous
            // and returns a Task.
            if (Certificate != null)
            {
                return Certificate;
            }
            IEnumerable<X509Certificate2> candidates;
            if (StoreType == "Directory")
            {
                var folder = Path.Combine(StorePath ?? string.Empty, "certs");
                candidates = Directory.Exists(folder)
                    ? Directory.GetFiles(folder).Where(f => f.EndsWith(".der", StringComparison.OrdinalIgnoreCase) || f.EndsWith(".crt", StringComparison.OrdinalIgnoreCase)).Select(f => new X509Certificate2(f))
                    : Enumerable.Empty<X509Certificate2>();
            }
            else
            {
                // The whole StorePath is used as a store name under the current user, whereas the
                // SDK reads an X509Store path as a location and a name together, such as
                // CurrentUser\My.
                using (var store = new X509Store(StorePath ?? "My", StoreLocation.CurrentUser))
                {
                    store.Open(OpenFlags.ReadOnly);
                    candidates = store.Certificates.Cast<X509Certificate2>().ToList();
                }
            }
            // Subjects are compared as exact strings here; the SDK compares distinguished names
            // field by field, so an equal subject written in another form matches there but not in
            // this stub.
            _certificate = candidates.FirstOrDefault(c => !string.IsNullOrEmpty(Thumbprint) ? string.Equals(c.Thumbprint, Thumbprint, StringComparison.OrdinalIgnoreCase) : c.Subject == SubjectName);
            return _certificate;
        }

        public override string ToString() => _certificate?.Subject ?? SubjectName ?? Thumbprint;
    }

    [CollectionDataContract(Namespace = Namespaces.OpcUaConfig)]
    public class CertificateIdentifierCollection : List<CertificateIdentifier>
    {
        public CertificateIdentifierCollection() { }
        public CertificateIdentifierCollection(IEnumerable<CertificateIdentifier> items) : base(items) { }
    }

    [DataContract(Namespace = Namespaces.OpcUaConfig)]
    public class TransportQuotas
    {
        [DataMember(Order = 1)]
        public int OperationTimeout { get; set; } = 120000;

        [DataMember(Order = 2)]
        public int MaxStringLength { get; set; } = 1048576;

        [DataMember(Order = 3)]
        public int MaxByteStringLength { get; set; } = 1048576;

        [DataMember(Order = 4)]
        public int MaxArrayLength { get; set; } = 65535;

        [DataMember(Order = 5)]
        public int MaxMessageSize { get; set; } = 4194304;

        [DataMember(Order = 6)]
        public int MaxBufferSize { get; set; } = 65535;

        [DataMember(Order = 7)]
        public int ChannelLifetime { get; set; } = 300000;

        [DataMember(Order = 8)]
        public int SecurityTokenLifetime { get; set; } = 3600000;
    }

    [DataContract(Namespace = Namespaces.OpcUaConfig)]
    public class ClientConfiguration
    {
        [DataMember(Order = 1)]
        public int DefaultSessionTimeout { get; set; } = 60000;

        [DataMember(Order = 2)]
        public string EndpointCacheFilePath { get; set; }

        [DataMember(Order = 3)]
        public int MinSubscriptionLifetime { get; set; } = 10000;
    }

    /// <summary>Where the SDK's trace goes: a file (OutputFilePath) and the trace masks (0 = off).</summary>
    [DataContract(Namespace = Namespaces.OpcUaConfig)]
    public class TraceConfiguration
    {
        [DataMember(Order = 1)]
        public string OutputFilePath { get; set; }

        [DataMember(Order = 2)]
        public bool DeleteOnLoad { get; set; }

        [DataMember(Order = 3)]
        public int TraceMasks { get; set; }

        public void ApplySettings()
        {
            if (DeleteOnLoad && !string.IsNullOrEmpty(OutputFilePath) && File.Exists(OutputFilePath))
            {
                File.Delete(OutputFilePath);
            }
            Utils.SetTraceOutput(OutputFilePath, TraceMasks);
        }
    }

    [DataContract(Namespace = Namespaces.OpcUaConfig)]
    public class TransportConfiguration
    {
        [DataMember(Order = 1)]
        public string UriScheme { get; set; }

        [DataMember(Order = 2)]
        public string TypeName { get; set; }
    }

    [CollectionDataContract(Namespace = Namespaces.OpcUaConfig)]
    public class TransportConfigurationCollection : List<TransportConfiguration>
    {
        public TransportConfigurationCollection() { }
        public TransportConfigurationCollection(IEnumerable<TransportConfiguration> items) : base(items) { }
    }

    public static partial class Utils
    {
        private static string _traceFile;
        private static int _traceMasks;

        public static void SetTraceOutput(string filePath, int traceMasks)
        {
            _traceFile = filePath;
            _traceMasks = traceMasks;
        }

        public static void Trace(Exception e, string format, params object[] args)
        {
            Trace(format + " " + e?.Message, args);
        }

        /// <summary>Appends one line to the trace file when tracing is on.</summary>
        public static void Trace(string format, params object[] args)
        {
            if (_traceMasks == 0 || string.IsNullOrEmpty(_traceFile))
            {
                return;
            }
            lock (typeof(Utils))
            {
                File.AppendAllText(_traceFile, DateTime.UtcNow.ToString("o") + " " + Format(format, args) + Environment.NewLine);
            }
        }
    }

    /// <summary>The settings of a connection derived from the application configuration.</summary>
    public class EndpointConfiguration
    {
        public int OperationTimeout { get; set; } = 120000;

        public int MaxStringLength { get; set; }

        public int MaxArrayLength { get; set; }

        public int MaxMessageSize { get; set; }

        public static EndpointConfiguration Create(ApplicationConfiguration applicationConfiguration)
        {
            var quotas = applicationConfiguration?.TransportQuotas ?? new TransportQuotas();
            return new EndpointConfiguration
            {
                OperationTimeout = quotas.OperationTimeout,
                MaxStringLength = quotas.MaxStringLength,
                MaxArrayLength = quotas.MaxArrayLength,
                MaxMessageSize = quotas.MaxMessageSize
            };
        }
    }

    public class ConfiguredEndpointCollection : List<ConfiguredEndpoint>
    {
    }

    public class ConfiguredEndpoint
    {
        public ConfiguredEndpoint(ConfiguredEndpointCollection collection, EndpointDescription description, EndpointConfiguration configuration)
        {
            Description = description;
            Configuration = configuration ?? new EndpointConfiguration();
            collection?.Add(this);
        }

        public EndpointDescription Description { get; }

        public EndpointConfiguration Configuration { get; }

        public Uri EndpointUrl => new Uri(Description.EndpointUrl);
    }

    public interface IUserIdentity
    {
        string DisplayName { get; }

        UserTokenType TokenType { get; }

        UserIdentityToken GetIdentityToken();
    }

    /// <summary>Anonymous, user name/password, X509 certificate or issued token identity.</summary>
    public class UserIdentity : IUserIdentity
    {
        private readonly UserIdentityToken _token;

        public UserIdentity()
        {
            _token = new AnonymousIdentityToken();
            DisplayName = "Anonymous";
        }

        public UserIdentity(string username, string password)
        {
            _token = new UserNameIdentityToken { UserName = username, Password = System.Text.Encoding.UTF8.GetBytes(password ?? string.Empty) };
            DisplayName = username;
        }

        public UserIdentity(CertificateIdentifier certificateIdentifier)
        {
            var certificate = certificateIdentifier?.Find();
            _token = new X509IdentityToken { CertificateData = certificate?.RawData };
            DisplayName = certificate?.Subject ?? certificateIdentifier?.ToString();
        }

        public UserIdentity(IssuedIdentityToken issuedToken)
        {
            _token = issuedToken ?? new IssuedIdentityToken();
            DisplayName = "IssuedToken";
        }

        public string DisplayName { get; }

        public UserTokenType TokenType => _token is UserNameIdentityToken ? UserTokenType.UserName : _token is X509IdentityToken ? UserTokenType.Certificate : _token is IssuedIdentityToken ? UserTokenType.IssuedToken : UserTokenType.Anonymous;

        public UserIdentityToken GetIdentityToken() => _token;
    }
}

namespace Opc.Ua.Configuration
{
    /// <summary>An application with its configuration; checks that its instance certificate can be found.</summary>
    public class ApplicationInstance
    {
        public ApplicationType ApplicationType { get; set; }

        public string ConfigSectionName { get; set; }

        public ApplicationConfiguration ApplicationConfiguration { get; set; }

        /// <summary>
        /// Finds the application certificate in its store and checks its key size; true when a usable one is there.
        /// The stand-in creates none when it is missing (the stand-in server does not require one).
        /// </summary>
        public Task<bool> CheckApplicationInstanceCertificate(bool silent, ushort minimumKeySize)
        {
            var identifier = ApplicationConfiguration?.SecurityConfiguration?.ApplicationCertificate;
            var certificate = identifier?.Find();
            if (certificate == null)
            {
                Utils.Trace("Application certificate {0} not found.", identifier);
                return Task.FromResult(false);
            }
            if (certificate.PublicKey.Key.KeySize < minimumKeySize)
            {
                throw new ServiceResultException(StatusCodes.BadConfigurationError, Utils.Format("The application certificate key size {0} is below the minimum {1}.", certificate.PublicKey.Key.KeySize, minimumKeySize));
            }
            identifier.Thumbprint = certificate.Thumbprint;
            return Task.FromResult(true);
        }
    }
}
