/*
 * Authentication schemes for clients; NoAuth is an alias of None, both zero, so a new definition
 * starts with that scheme.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC
{
    public enum SharedClientAuthDefinitionType
    {
        None,
        NoAuth = None,
        Basic,
        OAuth2,
        OAuth2WithCCEntraId,
        OAuth2WithCCSalesForce,
        AuthorizationCode,
        ClientCredentials,
        OpenId
    }
}
