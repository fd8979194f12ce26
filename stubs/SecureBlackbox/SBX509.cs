// Stand-in for the SecureBlackbox units SBX509, SBCustomCertStorage and SBCertValidator (the library is
// not served): certificates over System.Security.Cryptography.X509Certificates, a memory store of
// trusted certificates and the validator the FTPS connector checks a server certificate with.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using SBCustomCertStorage;
using SBX509;

namespace SBX509
{
    /// <summary>The result of a certificate validation.</summary>
    public enum TSBCertificateValidity
    {
        cvOk,
        cvSelfSigned,
        cvInvalid,
        cvStorageError,
        cvChainUnvalidated
    }

    /// <summary>A certificate; Chain holds it with the certificates the server sent with it.</summary>
    public class TElX509Certificate : IDisposable
    {
        public TElX509Certificate()
        {
        }

        internal TElX509Certificate(X509Certificate2 certificate)
        {
            Certificate = certificate;
        }

        internal X509Certificate2 Certificate { get; private set; }

        public TElX509CertificateChain Chain { get; internal set; }

        /// <summary>Loads a DER, PEM or PKCS#12 file; returns 0 or an error code.</summary>
        public int LoadFromFileAuto(string path, string password)
        {
            try
            {
                Certificate = string.IsNullOrEmpty(password) ? new X509Certificate2(path) : new X509Certificate2(path, password);
                return 0;
            }
            catch (CryptographicException)
            {
                return 1;
            }
            catch (System.IO.IOException)
            {
                return 2;
            }
        }

        public void Dispose()
        {
            Certificate?.Reset();
        }
    }

    /// <summary>A certificate chain, the end certificate first.</summary>
    public class TElX509CertificateChain
    {
        private readonly List<TElX509Certificate> certificates;

        internal TElX509CertificateChain(List<TElX509Certificate> certificates)
        {
            this.certificates = certificates;
        }

        public int Count => certificates.Count;

        public TElX509Certificate get_Certificates(int index)
        {
            return certificates[index];
        }
    }
}

namespace SBCustomCertStorage
{
    /// <summary>A set of certificates.</summary>
    public abstract class TElCustomCertStorage : IDisposable
    {
        internal List<TElX509Certificate> Certificates { get; } = new List<TElX509Certificate>();

        public int Count => Certificates.Count;

        public void Dispose()
        {
            Certificates.Clear();
        }
    }

    /// <summary>Certificates kept in memory.</summary>
    public class TElMemoryCertStorage : TElCustomCertStorage
    {
        /// <summary>
        /// In this stub copyPrivateKey is ignored and the given object itself is stored, whereas
        /// SecureBlackbox adds a copy of the certificate and copies its private key only when
        /// copyPrivateKey is set.
        /// </summary>
        public int Add(TElX509Certificate certificate, bool copyPrivateKey)
        {
            Certificates.Add(certificate);
            return Certificates.Count - 1;
        }
    }
}

namespace SBCertValidator
{
    /// <summary>The role of the peer a certificate is validated for.</summary>
    public enum TSBHostRole
    {
        hrServer,
        hrClient,
        hrBoth
    }

    /// <summary>
    /// Validates certificates: one found in the trusted certificates is valid (within its validity
    /// period if CheckValidityPeriodForTrusted); others must build a chain to a trusted or (with
    /// UseSystemStorages and not IgnoreSystemTrust) a system root, name the host, and pass the
    /// revocation checks the options ask for. Reason gets the bits of what failed.
    /// </summary>
    public class TElX509CertificateValidator : IDisposable
    {
        private const int ReasonRevoked = 2;
        private const int ReasonNotYetValid = 4;
        private const int ReasonExpired = 8;
        private const int ReasonUnknownCA = 32;
        private const int ReasonIdentityMismatch = 512;

        private readonly List<TElX509Certificate> trusted = new List<TElX509Certificate>();

        public bool CheckCRL { get; set; } = true;
        public bool CheckOCSP { get; set; } = true;
        public bool CheckValidityPeriodForTrusted { get; set; }
        public bool ForceCompleteChainValidationForTrusted { get; set; } = true;
        public bool ForceRevocationCheckForRoot { get; set; } = true;
        /// <summary>
        /// Like this one, IgnoreCABasicConstraints through IgnoreSSLKeyUsage,
        /// LookupCRLByNameIfDPNotPresent, PromoteLongOCSPResponses,
        /// ForceCompleteChainValidationForTrusted, MandatoryCRLCheck, MandatoryOCSPCheck and
        /// RevocationMomentGracePeriod are only stored in this stub: ValidateForSSL never reads
        /// them, whereas SecureBlackbox uses such options during validation.
        /// </summary>
        public bool IgnoreBadOCSPChains { get; set; }
        public bool IgnoreCABasicConstraints { get; set; }
        public bool IgnoreCAKeyUsage { get; set; }
        public bool IgnoreCANameConstraints { get; set; }
        public bool IgnoreRevocationKeyUsage { get; set; }
        public bool IgnoreSSLKeyUsage { get; set; }
        public bool IgnoreSystemTrust { get; set; }
        public bool ImplicitlyTrustSelfSignedCertificates { get; set; }
        public bool LookupCRLByNameIfDPNotPresent { get; set; }
        public bool MandatoryCRLCheck { get; set; } = true;
        public bool MandatoryOCSPCheck { get; set; } = true;
        public bool MandatoryRevocationCheck { get; set; } = true;
        public bool OfflineMode { get; set; }
        public bool PromoteLongOCSPResponses { get; set; }
        public int RevocationMomentGracePeriod { get; set; } = 60;
        public bool UseSystemStorages { get; set; } = true;

        public void AddTrustedCertificates(TElCustomCertStorage storage)
        {
            trusted.AddRange(storage.Certificates.Where(c => c.Certificate != null));
        }

        /// <summary>
        /// In this stub hostRole and completeChainValidation are not read, and CheckCRL and
        /// CheckOCSP together make one on/off switch for X509Chain revocation checking, whereas
        /// SecureBlackbox treats CRL and OCSP checks separately.
        /// </summary>
        public void ValidateForSSL(TElX509Certificate certificate, string domainName, string ipAddress, TSBHostRole hostRole, TElCustomCertStorage additionalCertificates,
                                   bool completeChainValidation, DateTime validityMoment, ref TSBCertificateValidity validity, ref int reason)
        {
            var cert = certificate.Certificate;
            var time = validityMoment.ToLocalTime();
            var periodReason = time < cert.NotBefore ? ReasonNotYetValid : (time > cert.NotAfter ? ReasonExpired : 0);
            if (trusted.Any(t => t.Certificate.Thumbprint == cert.Thumbprint))
            {
                reason = CheckValidityPeriodForTrusted ? periodReason : 0;
                validity = reason == 0 ? TSBCertificateValidity.cvOk : TSBCertificateValidity.cvInvalid;
                return;
            }

            reason = periodReason;
            if (!NameMatches(cert, domainName) && !NameMatches(cert, ipAddress))
            {
                reason |= ReasonIdentityMismatch;
            }

            var selfSigned = cert.SubjectName.RawData.SequenceEqual(cert.IssuerName.RawData);
            if (selfSigned && ImplicitlyTrustSelfSignedCertificates)
            {
                validity = reason == 0 ? TSBCertificateValidity.cvOk : TSBCertificateValidity.cvInvalid;
                return;
            }

            using (var chain = new X509Chain())
            {
                var policy = chain.ChainPolicy;
                policy.VerificationTime = time;
                policy.RevocationMode = !(CheckCRL || CheckOCSP) ? X509RevocationMode.NoCheck : (OfflineMode ? X509RevocationMode.Offline : X509RevocationMode.Online);
                policy.RevocationFlag = ForceRevocationCheckForRoot ? X509RevocationFlag.EntireChain : X509RevocationFlag.ExcludeRoot;
                policy.ExtraStore.AddRange(trusted.Select(t => t.Certificate).ToArray());
                if (additionalCertificates != null)
                {
                    policy.ExtraStore.AddRange(additionalCertificates.Certificates.Where(c => c.Certificate != null).Select(c => c.Certificate).ToArray());
                }

                var systemTrust = UseSystemStorages && !IgnoreSystemTrust;
                if (!systemTrust)
                {
                    policy.VerificationFlags |= X509VerificationFlags.AllowUnknownCertificateAuthority;
                }

                if (!MandatoryRevocationCheck)
                {
                    policy.VerificationFlags |= X509VerificationFlags.IgnoreEndRevocationUnknown | X509VerificationFlags.IgnoreCertificateAuthorityRevocationUnknown
                                                | X509VerificationFlags.IgnoreRootRevocationUnknown | X509VerificationFlags.IgnoreCtlSignerRevocationUnknown;
                }

                var built = chain.Build(cert);
                var root = chain.ChainElements.Count > 0 ? chain.ChainElements[chain.ChainElements.Count - 1].Certificate : cert;
                if (!systemTrust && !trusted.Any(t => t.Certificate.Thumbprint == root.Thumbprint))
                {
                    built = false;
                    reason |= ReasonUnknownCA;
                }

                if (chain.ChainStatus.Any(s => s.Status == X509ChainStatusFlags.Revoked))
                {
                    reason |= ReasonRevoked;
                }

                if (!built && reason == 0)
                {
                    reason |= ReasonUnknownCA;
                }
            }

            validity = reason == 0 ? TSBCertificateValidity.cvOk : (selfSigned ? TSBCertificateValidity.cvSelfSigned : TSBCertificateValidity.cvInvalid);
        }

        private static bool NameMatches(X509Certificate2 certificate, string host)
        {
            if (string.IsNullOrEmpty(host))
            {
                return false;
            }

            var name = certificate.GetNameInfo(X509NameType.DnsName, false);
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }

            return string.Equals(name, host, StringComparison.OrdinalIgnoreCase)
                   || (name.StartsWith("*.", StringComparison.Ordinal) && host.EndsWith(name.Substring(1), StringComparison.OrdinalIgnoreCase) && host.IndexOf('.') == host.Length - name.Length + 1);
        }

        public void Dispose()
        {
            trusted.Clear();
        }
    }
}
