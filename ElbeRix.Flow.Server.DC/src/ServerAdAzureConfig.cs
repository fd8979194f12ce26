/*
 * Server-side Azure AD settings with conversions to and from the shared type and a completeness
 * check.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.Administration;

namespace ElbeRix.Flow.Server.DC
{
    /// <summary>The Azure AD tenant the server synchronizes users from.</summary>
    public class ServerAdAzureConfig : SharedAdAzureConfig
    {
        /// <summary>
        /// Field-by-field copy of nine properties; a property added to the shared type must be
        /// added here and in ToShared, or it is lost.
        /// </summary>
        public static ServerAdAzureConfig ToServer(SharedAdAzureConfig shared) =>
            new ServerAdAzureConfig
            {
                Tenant = shared.Tenant,
                ApplicationId = shared.ApplicationId,
                ApplicationSecret = shared.ApplicationSecret,
                ClientId = shared.ClientId,
                IncludeDomain = shared.IncludeDomain,
                ScheduleSync = shared.ScheduleSync,
                SyncHour = shared.SyncHour,
                SyncMinute = shared.SyncMinute,
                LastSynchronization = shared.LastSynchronization
            };

        /// <summary>
        /// True only when tenant, application id and secret are all non-empty; ClientId and the
        /// sync schedule are not checked.
        /// </summary>
        public bool AllSet() => !string.IsNullOrEmpty(Tenant) && !string.IsNullOrEmpty(ApplicationId) && !string.IsNullOrEmpty(ApplicationSecret);
        /// <summary>
        /// Schedule values go through the shared constructor, the rest through the initializer.
        /// </summary>
        public SharedAdAzureConfig ToShared() =>
            new SharedAdAzureConfig(ScheduleSync, SyncHour, SyncMinute, LastSynchronization)
            {
                Tenant = Tenant, ApplicationId = ApplicationId, ApplicationSecret = ApplicationSecret, ClientId = ClientId, IncludeDomain = IncludeDomain
            };
    }
}
