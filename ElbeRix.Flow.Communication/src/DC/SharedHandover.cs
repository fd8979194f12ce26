/*
 * Bundles an access token, extra external credentials, connector authentication infos, a flag
 * saying the execution was already started locally, and the packed execution. No member validates
 * or fills these values.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.Authentication;

namespace ElbeRix.Flow.Communication.DC
{
    public class SharedHandover
    {
        public string AccessToken { get; set; }
        public IEnumerable<SharedExternalCredential> AdditionalCredentials { get; set; }
        public bool AlreadyStartedLocally { get; set; }
        public IEnumerable<SharedConnectorAuthenticationInfo> ConnectorAuthenticationInfos { get; set; }
        public PackedContent DeliverableExecution { get; set; }
    }
}
