/*
 * Gathers server details: two version number positions, Azure client, tenant and domain settings,
 * an OpenID configuration, a help address, the installation name, languages, an assembly version
 * and the server and web authenticator addresses.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Framework;

namespace ElbeRix.Flow.Communication.DC
{
    public class SharedServerInfo
    {
        /// <summary>
        /// Only the first two positions of the version are kept, each as its own int.
        /// </summary>
        public int VersionFirstPosition { get; set; }
        public int VersionSecondPosition { get; set; }
        public string AzureClientId { get; set; }
        public bool AzureIncludeDomain { get; set; }
        public string AzureTenant { get; set; }
        public string HelpEmailAddress { get; set; }
        public string InstallationName { get; set; }
        public List<SharedLanguage> Languages { get; set; }
        public SharedAssemblyVersion NcAssemblyVersion { get; set; }
        public SharedUltimateOpenIdConfiguration OpenIdConfiguration { get; set; }
        public string ServerAddress { get; set; }
        public string WebAuthenticatorAddress { get; set; }
    }
}
