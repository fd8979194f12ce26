/*
 * Wraps an OPC UA ApplicationConfiguration for the editor grid and for data-contract
 * serialization, exposing some scalar settings directly and the nested sections as wrapper
 * objects. The constructor makes sure a configuration object exists and fills in a default name
 * and URI, then Initialize builds the section wrappers over the current OPC objects. Because those
 * wrappers are not data members, three boolean settings are stored as strings, and OnDeserialized
 * rebuilds the wrappers before parsing the strings back. ToOPC and OnSerializing copy the wrapped
 * transport list back into the OPC object.
 */
using System.Runtime.Serialization;
using OpcTypes = Opc.Ua;
using System.ComponentModel;
using System.Linq;
namespace ElbeRix.Flow.Connector.OPCUA.Configuration
{
    /// <summary>
    /// Klasse um OPC-Application-Configuration zum Schreiben bzw. Laden des UIs sowie Serialisieren zu einem Wrapper zu wickeln.
    /// </summary>
    [DataContract]
    public class ApplicationConfigurationWrapper : WrappedOPCType<OpcTypes.ApplicationConfiguration>
    {
        /// <summary>
        /// Null maps to an empty string in both directions here and for ApplicationName; ProductUri
        /// below passes values through unchanged.
        /// </summary>
        [DisplayName("Application uri")]
        public string ApplicationUri
        {
            get => OPCType.ApplicationUri ?? string.Empty;
            set => OPCType.ApplicationUri = value ?? string.Empty;
        }
        [DisplayName("Application name")]
        public string ApplicationName
        {
            get => OPCType.ApplicationName ?? string.Empty;
            set => OPCType.ApplicationName = value ?? string.Empty;
        }

        [DisplayName("Product uri")]
        public string ProductUri
        {
            get => OPCType.ProductUri;
            set => OPCType.ProductUri = value;
        }


        [DisplayName("Disable high resolution clock")]
        public bool DisableHiResClock
        {
            get => OPCType.DisableHiResClock;
            set => OPCType.DisableHiResClock = value;
        }

        /// <summary>
        /// String mirrors filled in OnSerializing and parsed in OnDeserialized; hidden from the
        /// grid.
        /// </summary>
        [DataMember]
        [Browsable(false)]
        public string DisableHiResClockValue { get; set; }
        [DataMember]
        [Browsable(false)]
        public string AddAppCertToTrustedStoreValue { get; set; }
        [DataMember]
        [Browsable(false)]
        public string RejectSHA1SignedCertificatesValue { get; set; }


        /// <summary>
        /// CTOR
        /// </summary>
        public ApplicationConfigurationWrapper(OpcTypes.ApplicationConfiguration applicationConfiguration = null) : base(applicationConfiguration)
        {
            // A null argument yields a new configuration that already has transport quotas, trace
            // and client sections, so Initialize can wrap them.
            if (OPCType == null)
            {
                OPCType = new OpcTypes.ApplicationConfiguration()
                {
                    TransportQuotas = new OpcTypes.TransportQuotas(),
                    TraceConfiguration = new OpcTypes.TraceConfiguration(),
                    ClientConfiguration = new OpcTypes.ClientConfiguration()
                };
            }
            // The name is fixed first because the URI is derived from it. Example: a blank name
            // becomes "applicationName" and a blank URI then becomes
            // "urn:localhost:applicationName"; with the name "Reader" already set, a blank URI
            // becomes "urn:localhost:Reader".
            if (string.IsNullOrWhiteSpace(OPCType.ApplicationName))
            {
                OPCType.ApplicationName = "applicationName";
            }
            if (string.IsNullOrWhiteSpace(OPCType.ApplicationUri))
            {
                OPCType.ApplicationUri = "urn:localhost:" + OPCType.ApplicationName;
            }
            Initialize();
        }

        /// <summary>
        /// Zentralisiert das erzeugen der Wrapper-Instanzen.
        /// </summary>
        private void Initialize()
        {
            // Each call replaces all five wrappers with new ones over the objects OPCType
            // currently holds; OnDeserialized relies on this because the wrapper properties are
            // ignored by serialization. SecurityConfiguration also receives the application name.
            TransportQuotas = new TransportQuotasWrapper(OPCType.TransportQuotas);
            TraceConfiguration = new TraceConfigurationWrapper(OPCType.TraceConfiguration);
            ClientConfiguration = new ClientConfigurationWrapper(OPCType.ClientConfiguration);
            SecurityConfiguration = new SecurityConfigurationWrapper(OPCType.SecurityConfiguration, OPCType.ApplicationName);
            TransportConfigurations = new TransportConfigurationCollectionWrapper(OPCType.TransportConfigurations);
        }

        /// <summary>
        /// Auslagerung der zu speichernden Properties auf Properties die serialisiert werden.
        /// </summary>
        [OnSerializing]
        public void OnSerializing(StreamingContext context)
        {
            // Runs before the object is written: the booleans are copied into their string mirrors
            // and the OPC transport list is rebuilt from the wrappers, since the wrappers
            // themselves are not serialized.
            DisableHiResClockValue = DisableHiResClock.ToString();
            AddAppCertToTrustedStoreValue = OPCType.SecurityConfiguration.AddAppCertToTrustedStore.ToString();
            RejectSHA1SignedCertificatesValue = OPCType.SecurityConfiguration.RejectSHA1SignedCertificates.ToString();
            OPCType.TransportConfigurations = new OpcTypes.TransportConfigurationCollection(TransportConfigurations
                .Select(s => s.ToOPC()));
        }

        /// <summary>
        /// Wiederherstellen der Properties werden entpackt.
        /// </summary>
        [OnDeserialized]
        public void OnDeserialized(StreamingContext context)
        {
            // Initialize comes first so the wrappers exist before the settings are applied. A
            // missing AddAppCertToTrustedStore or RejectSHA1SignedCertificates string defaults to
            // true.
            Initialize();
            DisableHiResClock = bool.Parse(DisableHiResClockValue);
            OPCType.SecurityConfiguration.AddAppCertToTrustedStore = bool.Parse(AddAppCertToTrustedStoreValue ?? bool.TrueString);
            OPCType.SecurityConfiguration.RejectSHA1SignedCertificates = bool.Parse(RejectSHA1SignedCertificatesValue ?? bool.TrueString);
        }

        /// <summary>
        /// Rechnet den Wert der Wrapper-Klasse in eine krakte OPC - Repräsentation um
        /// </summary>
        public override OpcTypes.ApplicationConfiguration ToOPC()
        {
            // Builds a new collection from each wrapper's ToOPC, so additions and removals in
            // TransportConfigurations reach the result; the returned object is the instance this
            // wrapper holds.
            OPCType.TransportConfigurations = new OpcTypes.TransportConfigurationCollection(TransportConfigurations.Select(s => s.ToOPC()));
            return OPCType;
        }

        #region nicht serialisierte Properties

        /// <summary>
        /// These section wrappers are rebuilt by Initialize rather than serialized.
        /// </summary>
        [IgnoreDataMember]
        [DisplayName("Transport quotas")]
        public TransportQuotasWrapper TransportQuotas { get; set; }

        [IgnoreDataMember]
        [DisplayName("Trace configuration")]
        public TraceConfigurationWrapper TraceConfiguration { get; set; }

        [IgnoreDataMember]
        [DisplayName("Client configuration")]
        public ClientConfigurationWrapper ClientConfiguration { get; set; }

        [IgnoreDataMember]
        [DisplayName("Security configuration")]
        public SecurityConfigurationWrapper SecurityConfiguration { get; set; }

        [IgnoreDataMember]
        [DisplayName("Transport configurations")]
        public TransportConfigurationCollectionWrapper TransportConfigurations { get; set; }

        #endregion
    }
}
