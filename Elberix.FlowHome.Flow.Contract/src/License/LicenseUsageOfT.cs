/*
 * Pairs a certificate as read with its measured usage state; IsFinal is what
 * ContainsFinalLicenseUsage on LicenseUsageFile looks for.
 */
using System;
using System.Collections.Generic;
using Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content;

namespace Elberix.FlowHome.Flow.Contract.License
{
    /// <summary>Measured usage of an installation against its licence certificate.</summary>
    public class LicenseUsage <T> where T : new()
    {
        public LicenseCertificateFile<T> LicenseCertificate { get; set; }
        public CertificateUsageState<T> CertificateUsageState { get; set; }
        public bool IsFinal { get; set; }
    }
}
