/*
 * Describes the installed licence: whether one exists, its key, type and expiry text, machine
 * identifiers, and usage rights and state as serialized strings.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Environment
{
    public class SharedLicenseInfo
    {
        public string AzureId { get; set; }
        public string DomainName { get; set; }
        /// <summary>
        /// Expiry is text, not a DateTime.
        /// </summary>
        public string ExpirationDateInfo { get; set; }
        public string FlowServerUsageRightsSerialized { get; set; }
        public string FlowServerUsageStateSerialized { get; set; }
        public bool LicenseExists { get; set; }
        public string LicenseKey { get; set; }
        public string LicenseType { get; set; }
        public string MachineName { get; set; }
        public string MotherBoardId { get; set; }
    }
}
