/*
 * Exposes an OPC UA CertificateIdentifier to a property-grid editor as display-named properties
 * that read and write straight through to the wrapped object. It adds a load mode that the wrapped
 * object does not carry. The load mode decides which fields the two static validators require. A
 * file-based certificate needs a store path for a Directory store, or a thumbprint otherwise. An
 * embedded certificate needs non-empty raw data. Each validator returns a list of messages, empty
 * when the wrapper is acceptable.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Opc.Ua;

namespace ElbeRix.Flow.Connector.OPCUA.Configuration
{
    public class CertificateIdentifierWrapper: WrappedOPCType<CertificateIdentifier>
    {
        /// <summary>
        /// A null identifier is replaced by a fresh one before reaching the base. The load mode is
        /// inferred only from existing raw data: for example, a 1024-byte RawData gives Embedded,
        /// while null or zero-length data leaves the enum's default value.
        /// </summary>
        public CertificateIdentifierWrapper(CertificateIdentifier certificateIdentifier): base(certificateIdentifier??new CertificateIdentifier())
        {
            if (certificateIdentifier?.RawData!=null && certificateIdentifier.RawData.Length > 0)
            {
                CertificationLoadMode = CertificationLoadMode.Embedded;
            }
        }

        [DisplayName("Certification load mode")]
        public CertificationLoadMode CertificationLoadMode { get; set; }

        [DisplayName("Raw data")]
        public byte[] RawData
        {
            get => OPCType.RawData;
            set => OPCType.RawData = value;
        }

        [DisplayName("Thumbprint")]
        public string Thumbprint
        {
            get => OPCType.Thumbprint;
            set => OPCType.Thumbprint = value;
        }

        [DisplayName("Subject name")]
        public string SubjectName
        {
            get => OPCType.SubjectName;
            set => OPCType.SubjectName = value;
        }

        [DisplayName("Store path")]
        public string StorePath
        {
            get => OPCType.StorePath;
            set => OPCType.StorePath = value;
        }

        [DisplayName("Store type")]
        public StoreType StoreType
        {
            // Only the exact string "Directory" maps to Directory; null, empty or any other store
            // type name reads as X509Store. The setter writes back only one of those two names, so
            // writing the value back turns an unknown name into "X509Store".
            get => OPCType.StoreType == "Directory" ? StoreType.Directory : StoreType.X509Store;
            set => OPCType.StoreType = value == StoreType.Directory ? "Directory" : "X509Store";
        }

        [DisplayName("Validation options")]
        public CertificateValidationOptionsWrapper ValidationOptions
        {
            // Relies on conversions defined between the wrapper type and
            // CertificateValidationOptions.
            get => (CertificateValidationOptionsWrapper)OPCType.ValidationOptions;
            set => OPCType.ValidationOptions = (CertificateValidationOptions)value;
        }

        public override string ToString()
        {
            // The summary shown in the editor row comes from the OPC object's own text form.
            return ToOPC().ToString();
        }

        /// <summary>
        /// Validation when editing existing wrapper. List of existing values is not considered as the value we are editing would conflict.
        /// </summary>
        public static List<string> ValidateEdit(CertificateIdentifierWrapper wrapper, IList<CertificateIdentifierWrapper> list)
        {
            // A load mode other than File or Embedded adds nothing and returns an empty list; for
            // example, File with X509Store and a blank thumbprint yields exactly one message.
            List<string> result = new List<string>();
            if (wrapper.CertificationLoadMode == CertificationLoadMode.File)
            {
                if (wrapper.StoreType == StoreType.Directory)
                {
                    if (String.IsNullOrWhiteSpace(wrapper.StorePath))
                    {
                        result.Add("Store path cannot be empty if Store type is Directory");
                    }
                }
                else
                {
                    if (String.IsNullOrWhiteSpace(wrapper.Thumbprint))
                    {
                        result.Add("Thumbprint cannot be empty if Store type is X509Store");
                    }
                }
            }
            else if (wrapper.CertificationLoadMode == CertificationLoadMode.Embedded)
            {
                if (wrapper.RawData == null || wrapper.RawData.Length == 0)
                {
                    result.Add("Certificate must be loaded if load mode is Embedded");
                }
            }
            return result;
        }

        /// <summary>
        /// Applies the same rules as ValidateEdit; only the thumbprint message text differs.
        /// </summary>
        public static List<string> ValidateNew(CertificateIdentifierWrapper wrapper, IList<CertificateIdentifierWrapper> list)
        {
            List<string> result = new List<string>();
            if (wrapper.CertificationLoadMode == CertificationLoadMode.File)
            {
                if (wrapper.StoreType == StoreType.Directory)
                {
                    if (String.IsNullOrWhiteSpace(wrapper.StorePath))
                    {
                        result.Add("Store path cannot be empty if Store type is Directory");
                    }
                }
                else
                {
                    if (String.IsNullOrWhiteSpace(wrapper.Thumbprint))
                    {
                        result.Add("Thumbprint cannot be empty");
                    }
                }
            }
            else if (wrapper.CertificationLoadMode == CertificationLoadMode.Embedded)
            {
                if (wrapper.RawData == null || wrapper.RawData.Length==0)
                {
                    result.Add("Certificate must be loaded if load mode is Embedded");
                }
            }
            return result;
        }
    }
}
