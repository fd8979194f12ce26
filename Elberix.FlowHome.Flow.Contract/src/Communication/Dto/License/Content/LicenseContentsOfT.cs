/*
 * Holds the contents of a licence certificate: its id, key and type, installation key, expiry
 * date, the machine identity it is bound to, and usage rights of type T.
 */
using System;
using System.Collections.Generic;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content
{
    /// <summary>The signed contents of a licence certificate.</summary>
    public class LicenseContents <T> where T : new()
    {
        public int Id { get; set; }
        public string Key { get; set; }
        public string LicenseType { get; set; }
        public Guid InstallationKey { get; set; }
        public DateTime ExpirationDate { get; set; }
        public string MachineName { get; set; }
        public string DomainName { get; set; }
        public string MotherBoardId { get; set; }
        public string AzureId { get; set; }
        public string ServerAddress { get; set; }
        /// <summary>
        /// Unlike CertificateUsageState.UsageState, UsageRights has no initializer and stays null
        /// until it is set, despite the new() constraint.
        /// </summary>
        public T UsageRights { get; set; }
    }
}
