/*
 * Exposes a certificate store identifier's path and validation options as named display
 * properties, reading and writing straight through to the wrapped object, so edits land in it with
 * no separate copy step.
 */
using System.ComponentModel;
using Opc.Ua;

namespace ElbeRix.Flow.Connector.OPCUA.Configuration
{
    public class CertificateStoreIdentifierWrapper : WrappedOPCType<CertificateStoreIdentifier>
    {
        /// <summary>
        /// A null store identifier is replaced by an empty one so the properties never dereference
        /// null.
        /// </summary>
        public CertificateStoreIdentifierWrapper(CertificateStoreIdentifier certificateStoreIdentifier) : base(certificateStoreIdentifier??new CertificateStoreIdentifier())
        {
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
            // Each direction goes through an explicit cast between the wrapper type and the
            // library's validation options type.
            get => (CertificateValidationOptionsWrapper)OPCType.ValidationOptions;
            set => OPCType.ValidationOptions = (CertificateValidationOptions)value;
        }
    }
}
