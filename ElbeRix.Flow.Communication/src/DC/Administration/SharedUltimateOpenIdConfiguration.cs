/*
 * Holds OpenID settings: authority address, client id, the claim key read for the user name, and
 * flags for being active and excluding the domain.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedUltimateOpenIdConfiguration
    {
        public string AuthorityUrl { get; set; }
        public string ClientId { get; set; }
        public bool ExcludeDomain { get; set; }
        public bool IsActive { get; set; }
        public string UserNameClaimsKey { get; set; }
    }
}
