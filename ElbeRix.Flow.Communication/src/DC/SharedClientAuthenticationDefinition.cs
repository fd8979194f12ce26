/*
 * How a client authenticates: the scheme, authority address, client id, scopes, extra query
 * parameters and whether a code challenge is performed, optionally tied to a connector instance by
 * id and name.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC
{
    public class SharedClientAuthenticationDefinition
    {
        public SharedClientAuthDefinitionType AuthenticationDefinitionType { get; set; }
        public string AuthorityUrl { get; set; }
        public string ClientId { get; set; }
        public Guid? ConnectorInstanceId { get; set; }
        public string ConnectorInstanceName { get; set; }
        public string ExtraQueryParams { get; set; }
        public bool PerformCodeChallenge { get; set; }
        public string Scopes { get; set; }
    }
}
