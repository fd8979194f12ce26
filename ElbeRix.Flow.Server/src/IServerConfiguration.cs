/*
 * Read-only server settings. They cover installation identity, feature switches, public and
 * internal addresses, the storage path and the single sign-on secret. They also hold Flow Studio
 * network restrictions, the login lockout limit and duration, and session timing.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Server
{
    public interface IServerConfiguration
    {
        string InstallationName { get; }

        bool AllowReopeningOfInboxTasks { get; }

        bool EnableTelemetry { get; }

        bool ShowServerVersion { get; }

        bool VerboseServerInfo { get; }

        bool AllowGZip { get; }

        string AdditionalAzureAdSyncKeys { get; }
        string HelpEmailAddress { get; }
        string PublicServerAddress { get; }
        string WebAuthenticatorAddress { get; }
        string PhysicalServerAddress { get; }
        string FlowServerStoragePath { get; }
        string FlowHomeAddress { get; }
        string FlowPortalAddress { get; }

        string SSOCommonSecret { get; }

        DateTime ServerTime { get; }

        bool UseDeviceManagement { get; }

        bool BlockFlowStudioRequestsOutsideLocalNetwork { get; }

        /// <summary>
        /// Companion list to the Flow Studio network block flag above; this interface does not
        /// define the format of its entries.
        /// </summary>
        List<string> BlockFlowStudioRequestsOutsideLocalNetworkExcept { get; }

        bool UseAzureActiveDirectory { get; }

        bool ExplicitPinCodeException { get; }

        bool ForceLogin { get; }

        /// <summary>
        /// Read by ServerConfigBasedLockoutSettings. The first is the failure count at which a user
        /// is locked; the second is how long after the last failure the lock holds.
        /// </summary>
        int MaxFailedLoginAttempts { get; }
        TimeSpan LockOutTimeAfterFailedLogins { get; }
        /// <summary>
        /// Looks up a time span setting by name, with a default supplied by the caller.
        /// </summary>
        TimeSpan GetTimeSpanSetting(string name, TimeSpan defaultValue);

        /// <summary>
        /// Idle time of user's session before it expires.
        /// </summary>
        TimeSpan SittingInactivityTimeOut { get; }
        
        /// <summary>
        /// Minimal time interval between AD-changes and session sittings timestamps.
        /// </summary>
        TimeSpan SittingTimestampUpdateInterval { get; }
    }
}
