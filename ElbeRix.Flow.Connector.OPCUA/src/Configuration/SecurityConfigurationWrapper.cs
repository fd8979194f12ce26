/*
 * Wraps an OPC UA SecurityConfiguration for editing and fills in missing certificate stores on
 * construction. The constructor replaces a null configuration with an empty one, adds an
 * application certificate identifier if there is none, and makes sure each trust list and the
 * rejected store exists and has a directory store path. It then builds editable wrappers over
 * those objects. Scalar settings read and write the wrapped object directly, while ToOPC copies
 * the trust-list wrappers' results back into it.
 */
using ElbeRix.Controls.PropertyGrid;
using Opc.Ua;
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.Serialization;

namespace ElbeRix.Flow.Connector.OPCUA.Configuration
{
    public class SecurityConfigurationWrapper : WrappedOPCType<SecurityConfiguration>
    {
        /// <summary>
        /// The null check sits in the base-constructor argument, so OPCType is not null anywhere in
        /// this body. applicationName is read only when no application certificate is set, and then
        /// only for the subject name: "Collector" gives "CN=Collector".
        /// </summary>
        public SecurityConfigurationWrapper(SecurityConfiguration configuration, string applicationName) : base(configuration ?? new SecurityConfiguration())
        {
            // An existing application certificate identifier is kept exactly as loaded, even with
            // an empty store path; only a missing one gets the default directory store under the
            // common application data folder.
            if (OPCType.ApplicationCertificate == null)
            {
                OPCType.ApplicationCertificate = new CertificateIdentifier
                {
                    StoreType = "Directory",
                    StorePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "OPC Foundation\\CertificateStores\\MachineDefault"),
                    SubjectName = "CN=" + applicationName
                };
            }
            // Each trust list is handled in two steps: create it if null, then set store type and
            // path if the path is null, empty or whitespace. A loaded list with a blank path
            // therefore stays the same object and only gains the default location.
            if (OPCType.TrustedIssuerCertificates == null)
            {
                OPCType.TrustedIssuerCertificates = new CertificateTrustList();
            }
            // StoreType is overwritten together with the path, so a list that names another store
            // type but has a blank path ends up as a Directory store.
            if (string.IsNullOrWhiteSpace(OPCType.TrustedIssuerCertificates.StorePath))
            {
                OPCType.TrustedIssuerCertificates.StoreType = "Directory";
                OPCType.TrustedIssuerCertificates.StorePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "OPC Foundation\\CertificateStores\\UA Certificate Authorities");
            }
            //Https Issuer
            if (OPCType.HttpsIssuerCertificates == null)
            {
                OPCType.HttpsIssuerCertificates = new CertificateTrustList();
            }
            // The HTTPS issuer list defaults to the same folder as the trusted issuer and user
            // issuer lists, so all three share one directory when left blank.
            if (string.IsNullOrWhiteSpace(OPCType.HttpsIssuerCertificates.StorePath))
            {
                OPCType.HttpsIssuerCertificates.StoreType = "Directory";
                OPCType.HttpsIssuerCertificates.StorePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "OPC Foundation\\CertificateStores\\UA Certificate Authorities");
            }
            //User Issuer
            if (OPCType.UserIssuerCertificates == null)
            {
                OPCType.UserIssuerCertificates = new CertificateTrustList();
            }
            if (string.IsNullOrWhiteSpace(OPCType.UserIssuerCertificates.StorePath))
            {
                OPCType.UserIssuerCertificates.StoreType = "Directory";
                OPCType.UserIssuerCertificates.StorePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "OPC Foundation\\CertificateStores\\UA Certificate Authorities");
            }
            if (OPCType.TrustedHttpsCertificates == null)
            {
                OPCType.TrustedHttpsCertificates = new CertificateTrustList();
            }
            if (string.IsNullOrWhiteSpace(OPCType.TrustedHttpsCertificates.StorePath))
            {
                OPCType.TrustedHttpsCertificates.StoreType = "Directory";
                OPCType.TrustedHttpsCertificates.StorePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "OPC Foundation\\CertificateStores\\UA Certificate Authorities");
            }
            //TrustedPeerCertificates
            if (OPCType.TrustedPeerCertificates == null)
            {
                OPCType.TrustedPeerCertificates = new CertificateTrustList();
            }
            // Peer and user trust lists default to a second shared folder, separate from the one
            // used by the issuer lists.
            if (string.IsNullOrWhiteSpace(OPCType.TrustedPeerCertificates.StorePath))
            {
                OPCType.TrustedPeerCertificates.StoreType = "Directory";
                OPCType.TrustedPeerCertificates.StorePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "OPC Foundation\\CertificateStores\\UA Applications");
            }
            //User
            if (OPCType.TrustedUserCertificates == null)
            {
                OPCType.TrustedUserCertificates = new CertificateTrustList();
            }
            if (string.IsNullOrWhiteSpace(OPCType.TrustedUserCertificates.StorePath))
            {
                OPCType.TrustedUserCertificates.StoreType = "Directory";
                OPCType.TrustedUserCertificates.StorePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "OPC Foundation\\CertificateStores\\UA Applications");
            }

            // The rejected store is created as a CertificateTrustList and defaults to a folder of
            // its own.
            if (OPCType.RejectedCertificateStore == null)
            {
                OPCType.RejectedCertificateStore = new CertificateTrustList();
            }
            if (string.IsNullOrWhiteSpace(OPCType.RejectedCertificateStore.StorePath))
            {
                OPCType.RejectedCertificateStore.StoreType = "Directory";
                OPCType.RejectedCertificateStore.StorePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "OPC Foundation\\CertificateStores\\RejectedCertificates");
            }

            // The wrappers are built only after every slot above has been filled, so none of them
            // receives null, even for a configuration that started empty.
            ApplicationCertificate = new CertificateIdentifierWrapper(OPCType.ApplicationCertificate);
            TrustedUserCertificates = new CertificateTrustListWrapper(OPCType.TrustedUserCertificates);
            UserIssuerCertificates = new CertificateTrustListWrapper(OPCType.UserIssuerCertificates);
            HttpsIssuerCertificates = new CertificateTrustListWrapper(OPCType.HttpsIssuerCertificates);
            TrustedPeerCertificates = new CertificateTrustListWrapper(OPCType.TrustedPeerCertificates);
            TrustedIssuerCertificates = new CertificateTrustListWrapper(OPCType.TrustedIssuerCertificates);
            TrustedHttpsCertificates = new CertificateTrustListWrapper(OPCType.TrustedHttpsCertificates);
            RejectedCertificateStore = new CertificateStoreIdentifierWrapper(OPCType.RejectedCertificateStore);
        }

        /// <summary>
        /// Each trust-list wrapper produces the object assigned back into the wrapped
        /// configuration, and base.ToOPC then returns that configuration.
        /// </summary>
        public override SecurityConfiguration ToOPC()
        {
            OPCType.TrustedUserCertificates = TrustedUserCertificates.ToOPC();
            OPCType.UserIssuerCertificates = UserIssuerCertificates.ToOPC();
            OPCType.HttpsIssuerCertificates = HttpsIssuerCertificates.ToOPC();
            OPCType.TrustedPeerCertificates = TrustedPeerCertificates.ToOPC();
            OPCType.TrustedIssuerCertificates = TrustedIssuerCertificates.ToOPC();
            OPCType.TrustedHttpsCertificates = TrustedHttpsCertificates.ToOPC();
            return base.ToOPC();
        }

        /// <summary>
        /// This and the other scalar settings pass straight through to the wrapped configuration,
        /// so an edit shows up there at once without calling ToOPC.
        /// </summary>
        [DisplayName("Send certificate chain")]
        public bool SendCertificateChain
        {
            get
            {
                return OPCType.SendCertificateChain;
            }
            set
            {
                OPCType.SendCertificateChain = value;
            }
        }

        [DisplayName("Add application certificate to trusted store")]
        public bool AddAppCertToTrustedStore
        {
            get
            {
                return OPCType.AddAppCertToTrustedStore;
            }
            set
            {
                OPCType.AddAppCertToTrustedStore = value;
            }
        }

        [DisplayName("Minimum certificate key size")]
        public int MinimumCertificateKeySize
        {
            get
            {
                return OPCType.MinimumCertificateKeySize;
            }
            set
            {
                // The wrapped value is a ushort, so input is clamped to 0..65535 rather than cast
                // unchecked, which would turn 70000 into 4464. With clamping, 70000 becomes 65535,
                // -5 becomes 0, and 2048 is stored as is.
                if (value > ushort.MaxValue)
                {
                    OPCType.MinimumCertificateKeySize = ushort.MaxValue;
                }
                else if (value < 0)
                {
                    OPCType.MinimumCertificateKeySize = 0;
                }
                else
                {
                    OPCType.MinimumCertificateKeySize = (ushort)value;
                }
            }
        }

        [DisplayName("Reject SHA1 signed certificates")]
        public bool RejectSHA1SignedCertificates
        {
            get
            {
                return OPCType.RejectSHA1SignedCertificates;
            }
            set
            {
                OPCType.RejectSHA1SignedCertificates = value;
            }
        }

        [DisplayName("User role directory")]
        public string UserRoleDirectory
        {
            get
            {
                return OPCType.UserRoleDirectory;
            }
            set
            {
                OPCType.UserRoleDirectory = value;
            }
        }

        [DisplayName("Automatically accept untrusted certificates")]
        public bool AutoAcceptUntrustedCertificates
        {
            get
            {
                return OPCType.AutoAcceptUntrustedCertificates;
            }
            set
            {
                OPCType.AutoAcceptUntrustedCertificates = value;
            }
        }

        [DisplayName("Nonce length")]
        public int NonceLength
        {
            get
            {
                return OPCType.NonceLength;
            }
            set
            {
                // Passed through without any range check, unlike the key size above.
                OPCType.NonceLength = value;
            }
        }

        /// <summary>
        /// The wrapper properties are left out of data-contract serialization; they wrap objects
        /// that the wrapped configuration already holds in its own members.
        /// </summary>
        [IgnoreDataMember]
        [DisplayName("Application certificate")]
        public CertificateIdentifierWrapper ApplicationCertificate { get; set; }

        [IgnoreDataMember]
        [DisplayName("Trusted user certificates")]
        public CertificateTrustListWrapper TrustedUserCertificates { get; set; }

        [IgnoreDataMember]
        [DisplayName("User issuer certificates")]
        public CertificateTrustListWrapper UserIssuerCertificates { get; set; }

        [IgnoreDataMember]
        [DisplayName("Https issuer certificates")]
        public CertificateTrustListWrapper HttpsIssuerCertificates { get; set; }

        [IgnoreDataMember]
        [DisplayName("Trusted peer certificates")]
        public CertificateTrustListWrapper TrustedPeerCertificates { get; set; }

        [IgnoreDataMember]
        [DisplayName("Trusted issuer certificates")]
        public CertificateTrustListWrapper TrustedIssuerCertificates { get; set; }

        [IgnoreDataMember]
        [DisplayName("Trusted https certificates")]
        public CertificateTrustListWrapper TrustedHttpsCertificates { get; set; }

        [IgnoreDataMember]
        [DisplayName("Rejected certificate store")]
        public CertificateStoreIdentifierWrapper RejectedCertificateStore { get; set; }
    }
}
