/*
 * Pairs a Flow credential with an OpenID identity token.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Authentication
{
    public class SharedOpenIdFlowCredential
    {
        public SharedFlowCredential FlowCredential { get; set; }
        public string IdToken { get; set; }
    }
}
