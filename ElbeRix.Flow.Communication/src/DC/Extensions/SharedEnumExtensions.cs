using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Extensions
{
    /// <summary>A tree of roles; with InheritChildren a role also grants the roles below it.</summary>
    /// <summary>A colour theme: the palette by index, and whether it is active or the default.</summary>
    /// <summary>A menu as the Studio edits it: root items and categories of items.</summary>
    /// <summary>When a published workflow runs on its own: start, optional end and repeat interval.</summary>
    /// <summary>Display texts and licence rules of the shared enums.</summary>
    public static class SharedEnumExtensions
    {
        public static string FriendlyName(this SharedSyncSource syncSource)
        {
            switch (syncSource)
            {
                case SharedSyncSource.ActiveDirectory: return "Active Directory";
                case SharedSyncSource.AzureActiveDirectory: return "Azure Active Directory";
                case SharedSyncSource.None: return "Flow";
                default: return syncSource.ToString();
            }
        }

        public static string FriendlyName(this SharedUserType userType)
        {
            switch (userType)
            {
                case SharedUserType.Workflow: return "Limited by workflow";
                case SharedUserType.App: return "Application";
                case SharedUserType.PortalAnonymous: return "Portal anonymous";
                case SharedUserType.ImpersonationSystem: return "Impersonation system";
                case SharedUserType.ApplicationPackage: return "Application package";
                default: return userType.ToString();
            }
        }

        /// <summary>Users of these kinds are licensed per executed task rather than per seat.</summary>
        public static bool ShouldPayPerTask(this SharedUserType userType) => userType == SharedUserType.App || userType == SharedUserType.Workflow;
    }
}
