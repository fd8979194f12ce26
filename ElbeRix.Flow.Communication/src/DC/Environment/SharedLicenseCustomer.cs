/*
 * Holds the licence customer's company, name and email, and the email receiving the licence key.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Environment
{
    public class SharedLicenseCustomer
    {
        public string Company { get; set; }
        public string Email { get; set; }
        public string LicenseKeyReceiverEmail { get; set; }
        public string Name { get; set; }
    }
}
