/*
 * States which credentials are needed: external credentials and whether the Flow password is
 * required.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Authentication
{
    public class SharedRequiredCredentialCollection
    {
        public IEnumerable<SharedExternalCredential> ExternalCredentials { get; set; }
        public bool FlowPasswordRequired { get; set; }
    }
}
