/*
 * Asks for a suitcase to be packed, by its Guid, with an access token, extra credentials,
 * connector authentication infos and whether SQLite tables are allowed.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.Authentication;

namespace ElbeRix.Flow.Communication.DC
{
    public class SharedSuitcasePackingRequest
    {
        public Guid SuitcaseIdentifier { get; set; }
        public bool AllowSQLiteTables { get; set; }
        public string AccessToken { get; set; }
        public List<SharedExternalCredential> AdditionalCredentials { get; set; }
        public IEnumerable<SharedConnectorAuthenticationInfo> ConnectorAuthenticationInfos { get; set; }
    }
}
