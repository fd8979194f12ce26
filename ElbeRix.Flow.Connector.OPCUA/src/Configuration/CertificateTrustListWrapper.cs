/*
 * Wraps an OPC UA CertificateTrustList for editing and keeps its trusted certificates as a
 * separate collection of certificate wrappers that the grid works on. Edits to that collection
 * reach the OPC object only when they are copied back, which happens before serialization and on
 * every ToOPC call. After deserialization the wrapper collection is rebuilt from the OPC list.
 */
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using Opc.Ua;

namespace ElbeRix.Flow.Connector.OPCUA.Configuration
{
    public class CertificateTrustListWrapper : WrappedOPCType<CertificateTrustList>
    {
        public CertificateTrustListWrapper(CertificateTrustList certificateTrustList) : base(certificateTrustList ?? new CertificateTrustList())
        {
            Initialize();
        }

        private void Initialize()
        {
            // Runs after deserialization as well, otherwise TrustedCertificates would not reflect
            // the deserialized OPC list.
            TrustedCertificates = new CertificateIdentifierCollectionWrapper(OPCType.TrustedCertificates);
        }

        [OnSerializing]
        public void OnSerializing(StreamingContext context)
        {
            OPCType.TrustedCertificates = new CertificateIdentifierCollection(TrustedCertificates.Select(s => s.ToOPC()));
        }

        [OnDeserialized]
        public void OnDeserialized(StreamingContext context)
        {
            Initialize();
        }


        [DisplayName("Store path")]
        public string StorePath
        {
            get => OPCType.StorePath;
            set => OPCType.StorePath = value;
        }

        [DisplayName("Validation options")]
        public CertificateValidationOptionsWrapper ValidationOptions
        {
            get => (CertificateValidationOptionsWrapper)OPCType.ValidationOptions;
            set => OPCType.ValidationOptions = (CertificateValidationOptions)value;
        }

        [DisplayName("Trusted certificates")]
        public CertificateIdentifierCollectionWrapper TrustedCertificates { get; set; }

        public override CertificateTrustList ToOPC()
        {
            // Replaces the OPC list with a new collection built from each wrapper's ToOPC, so
            // additions and removals made in the grid take effect.
            OPCType.TrustedCertificates = new CertificateIdentifierCollection(TrustedCertificates.Select(s => s.ToOPC()));
            return base.ToOPC();
        }
    }
}
