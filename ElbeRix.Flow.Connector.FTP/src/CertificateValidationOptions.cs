/*
 * Holds the certificate-validation switches for a connection as plain auto-properties with default
 * values, each with a DisplayName caption that a settings UI can show. Nothing here is computed or
 * checked, and unlike the other settings classes this one derives from no base class. Out of the
 * box, the revocation switches (CRL, OCSP, the mandatory checks and revocation of the root) are
 * on, while the ignore and implicit-trust shortcuts are off.
 */
using System.ComponentModel;

namespace ElbeRix.Flow.Connector.FTP
{
    public class CertificateValidationOptions
    {
        /// <summary>
        /// Defaults to false, so a trusted certificate outside its validity period is not rejected
        /// on that ground unless this is switched on.
        /// </summary>
        [DisplayName("Check validity period for trusted certificates")]
        public bool CheckValidityPeriodForTrusted { get; set; } = false;

        [DisplayName("Check CRL")]
        public bool CheckCRL { get; set; } = true;

        [DisplayName("Check OCPS")]
        public bool CheckOCSP { get; set; } = true;

        [DisplayName("Force complete chain validation for trusted")]
        public bool ForceCompleteChainValidationForTrusted { get; set; } = true;

        [DisplayName("Force revocation check for root")]
        public bool ForceRevocationCheckForRoot { get; set; } = true;

        [DisplayName("Ignore bad OCSP chains")]
        public bool IgnoreBadOCSPChains { get; set; } = false;

        [DisplayName("Ignore CA basic constraints")]
        public bool IgnoreCABasicConstraints { get; set; } = false;

        [DisplayName("Ignore CA key usage")]
        public bool IgnoreCAKeyUsage { get; set; } = false;

        [DisplayName("Ignore CA name constraints")]
        public bool IgnoreCANameConstraints { get; set; } = false;

        [DisplayName("Ignore revocation key usage")]
        public bool IgnoreRevocationKeyUsage { get; set; } = false;

        [DisplayName("Ignore SSL Key usage")]
        public bool IgnoreSSLKeyUsage { get; set; } = false;

        [DisplayName("Ignore system trust")]
        public bool IgnoreSystemTrust { get; set; } = false;

        /// <summary>
        /// Defaults to false, so a self-signed certificate is only accepted when it is trusted by
        /// some other setting.
        /// </summary>
        [DisplayName("Implicitly trust self signed certificates")]
        public bool ImplicitlyTrustSelfSignedCertificates { get; set; } = false;

        [DisplayName("Lookup CRL by name if DP not present ")]
        public bool LookupCRLByNameIfDPNotPresent { get; set; } = false;

        /// <summary>
        /// The three mandatory checks below all default to true, so out of the box revocation
        /// checking is required and not just attempted.
        /// </summary>
        [DisplayName("Mandatory CRL check")]
        public bool MandatoryCRLCheck { get; set; } = true;

        [DisplayName("Mandatory OCSP check")]
        public bool MandatoryOCSPCheck { get; set; } = true;

        [DisplayName("Mandatory revocation check")]
        public bool MandatoryRevocationCheck { get; set; } = true;

        [DisplayName("Offline mode")]
        public bool OfflineMode { get; set; } = false;

        [DisplayName("Promote long OCSP responses")]
        public bool PromoteLongOCSPResponses { get; set; } = false;

        /// <summary>
        /// This is the only numeric option, and it defaults to 60. No range is enforced here, so
        /// zero or a negative value is kept as entered.
        /// </summary>
        [DisplayName("Revocation moment grace period")]
        public int RevocationMomentGracePeriod { get; set; } = 60;

        [DisplayName("Use system storages")]
        public bool UseSystemStorages { get; set; } = true;
    }
}
