using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    /// <summary>Display texts of the directory synchronization options.</summary>
    public static class SharedAdSyncOptionsExtensions
    {
        public static string ToAdSyncOptionsString(this SharedAdSyncOptions options)
        {
            switch (options)
            {
                case SharedAdSyncOptions.OnlyDirectMembers: return "Only direct members";
                case SharedAdSyncOptions.AllSubGroupsWithUsers: return "All sub groups with users";
                case SharedAdSyncOptions.AllLayeredGroupsWithUsers: return "All layered groups with users";
                case SharedAdSyncOptions.OnlyWhenGroupIsDefined: return "Only when group is defined";
                default: return options.ToString();
            }
        }
    }
}
