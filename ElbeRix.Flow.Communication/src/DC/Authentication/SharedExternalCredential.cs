/*
 * Holds a user name, password and domain for an external system, with Encrypted and IsFlowDomain
 * flags.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Authentication
{
    public class SharedExternalCredential
    {
        public string Domain { get; set; }
        public bool Encrypted { get; set; }
        public bool IsFlowDomain { get; set; }
        public string Password { get; set; }
        public string UserName { get; set; }
    }
}
