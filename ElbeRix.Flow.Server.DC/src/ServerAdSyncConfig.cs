/*
 * Server-side form of one group-to-role mapping, converted to and from the shared type by copying
 * its properties.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.Administration;

namespace ElbeRix.Flow.Server.DC
{
    /// <summary>One group-to-role mapping of the directory synchronization.</summary>
    public class ServerAdSyncConfig : SharedAdSyncConfig
    {
        /// <summary>
        /// Both directions copy the same five properties; anything else on the shared type is not
        /// carried over.
        /// </summary>
        public static ServerAdSyncConfig ToServer(SharedAdSyncConfig shared) =>
            new ServerAdSyncConfig
            {
                AdSyncOptions = shared.AdSyncOptions,
                ExcludeDisabledUsers = shared.ExcludeDisabledUsers,
                Group = shared.Group,
                RolePath = shared.RolePath,
                Script = shared.Script
            };
        public SharedAdSyncConfig ToShared() =>
            new SharedAdSyncConfig { AdSyncOptions = AdSyncOptions, ExcludeDisabledUsers = ExcludeDisabledUsers, Group = Group, RolePath = RolePath, Script = Script };
    }
}
