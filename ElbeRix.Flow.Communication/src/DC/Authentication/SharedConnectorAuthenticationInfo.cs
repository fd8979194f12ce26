/*
 * Holds a connector instance's authentication: definition type, credential, refresh value and
 * expiry.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Authentication
{
    public class SharedConnectorAuthenticationInfo
    {
        public SharedClientAuthDefinitionType AuthDefinitionType { get; set; }
        /// <summary>
        /// Nullable here, while the exchange request classes use a plain Guid.
        /// </summary>
        public Guid? ConnectorInstanceId { get; set; }
        public string ConnectorInstanceName { get; set; }
        public string Credential { get; set; }
        /// <summary>
        /// A DateTimeOffset, so the expiry keeps its offset from UTC.
        /// </summary>
        public DateTimeOffset ExpireTime { get; set; }
        public string Refresh { get; set; }
    }
}
