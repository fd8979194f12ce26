/*
 * Carries a refresh token with the redirect address and a connector instance's id and name.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Authentication
{
    public class SharedExternalRefreshExchangeRequest
    {
        public Guid ConnectorInstanceId { get; set; }
        public string ConnectorInstanceName { get; set; }
        public string RedirectUri { get; set; }
        public string RefreshToken { get; set; }
    }
}
