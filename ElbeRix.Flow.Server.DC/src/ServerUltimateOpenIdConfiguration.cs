/*
 * Server form of the OpenID provider settings, converted to and from the shared type by copying
 * the same five properties each way.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.Administration;

namespace ElbeRix.Flow.Server.DC
{
    /// <summary>The OpenID provider configuration as the server stores it.</summary>
    public class ServerUltimateOpenIdConfiguration : SharedUltimateOpenIdConfiguration
    {
        /// <summary>
        /// Copies authority URL, client id, excluded domain, active flag and user-name claim key;
        /// any other property of the shared type is dropped.
        /// </summary>
        public static ServerUltimateOpenIdConfiguration ToServerUltimateOpenIdConfiguration(SharedUltimateOpenIdConfiguration shared) =>
            new ServerUltimateOpenIdConfiguration
            {
                AuthorityUrl = shared.AuthorityUrl,
                ClientId = shared.ClientId,
                ExcludeDomain = shared.ExcludeDomain,
                IsActive = shared.IsActive,
                UserNameClaimsKey = shared.UserNameClaimsKey
            };

        /// <summary>
        /// Builds a new plain shared instance rather than returning this, so the result is not a
        /// ServerUltimateOpenIdConfiguration.
        /// </summary>
        public SharedUltimateOpenIdConfiguration ToSharedUltimateOpenIdConfiguration() =>
            new SharedUltimateOpenIdConfiguration
            {
                AuthorityUrl = AuthorityUrl,
                ClientId = ClientId,
                ExcludeDomain = ExcludeDomain,
                IsActive = IsActive,
                UserNameClaimsKey = UserNameClaimsKey
            };
    }
}
