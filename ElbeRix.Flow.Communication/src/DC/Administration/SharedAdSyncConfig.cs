/*
 * Which directory group to synchronize and how its members are collected (AdSyncOptions), together
 * with a role path, a script and a flag for disabled users.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedAdSyncConfig
    {
        public SharedAdSyncOptions AdSyncOptions { get; set; }
        public bool ExcludeDisabledUsers { get; set; }
        public string Group { get; set; }
        public string RolePath { get; set; }
        public string Script { get; set; }
    }
}
