/*
 * Asks a connector service to test credentials for a connector, with configuration values keyed by
 * Guid and an override username and password.
 */
using System;
using System.Collections.Generic;

namespace Elberix.Connector.Shared.Misc.Requests
{
    public class TestCredentialsRequest : MiscOperationRequest
    {
        public Dictionary<Guid, string> Configuration { get; set; }
        public Guid ConnectorId { get; set; }
        public string OverridePassword { get; set; }
        public string OverrideUsername { get; set; }
    }
}
