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

        /// <summary>The option a display string (from <see cref="ToAdSyncOptionsString"/>, or the option's name) stands for; unknown text gives the first option.</summary>
        public static SharedAdSyncOptions ToAdSyncOptions(this string text)
        {
            foreach (SharedAdSyncOptions option in System.Enum.GetValues(typeof(SharedAdSyncOptions)))
            {
                if (option.ToAdSyncOptionsString() == text || option.ToString() == text)
                    return option;
            }
            return SharedAdSyncOptions.OnlyDirectMembers;
        }
    }
}
