/*
 * Carries what an authorization code exchange for a connector instance needs: code, verifier,
 * redirect address, and the instance's id and name.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Authentication
{
    public class SharedExternalAuthenticationExchangeRequest
    {
        public string Code { get; set; }
        public Guid ConnectorInstanceId { get; set; }
        public string ConnectorInstanceName { get; set; }
        public string RedirectUri { get; set; }
        public string Verifier { get; set; }
    }
}
