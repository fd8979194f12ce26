/*
 * Bundles a bearer token, a Flow password and a list of external credentials.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Authentication
{
    public class SharedFlowCredential
    {
        public string BearerToken { get; set; }
        public List<SharedExternalCredential> ExternalCredentialInfos { get; set; }
        public string FlowPassword { get; set; }
    }
}
