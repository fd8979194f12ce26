/*
 * License state as the server holds it: whether a license exists and is valid, its type and info
 * text, and the domain name, machine name and motherboard id.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Server.DC
{
    public class ServerLicenseData
    {
        public string DomainName { get; set; }
        public bool IsValid { get; set; }
        public bool LicenseExists { get; set; }
        public string LicenseInfo { get; set; }
        public string LicenseType { get; set; }
        public string MachineName { get; set; }
        public string MotherBoardId { get; set; }
    }
}
