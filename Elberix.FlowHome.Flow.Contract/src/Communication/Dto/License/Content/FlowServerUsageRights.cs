/*
 * Lists the usage rights a Flow server licence grants. These cover which client platforms and
 * features are allowed, user counts per user type, per-app and per-connector licence entries, and
 * a limit on concurrent sessions within a time period.
 */
using System;
using System.Collections.Generic;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content
{
    public class FlowServerUsageRights
    {
        public bool AllowAndroidClient { get; set; }
        public bool AllowBranding { get; set; }
        public bool AllowIosClient { get; set; }
        public bool AllowOffline { get; set; }
        public bool AllowPortal { get; set; }
        public bool AllowUniversalWindowsClient { get; set; }
        public bool AllowWebClient { get; set; }
        public bool AllowWindowsCeClient { get; set; }
        public bool HardStopUserLimit { get; set; }
        /// <summary>
        /// The two lists have no initializer and stay null until a caller assigns them.
        /// </summary>
        public List<LicenseAppInfo> LicenseAppsInfos { get; set; }
        public List<LicenseConnectorInfo> LicenseConnectorInfos { get; set; }
        /// <summary>
        /// MaxNumberOfConcurrentSessions pairs with TimePeriodMinutesConcurrentSessions, a length
        /// in minutes that can be fractional because it is a double.
        /// </summary>
        public int MaxNumberOfConcurrentSessions { get; set; }
        public int NumberOfAdministratorUsers { get; set; }
        public int NumberOfDesignerUsers { get; set; }
        public int NumberOfFullUsers { get; set; }
        public int NumberOfLimitedUserWorkflowGrants { get; set; }
        public int NumberOfMachineUsers { get; set; }
        public int NumberOfPortalUsers { get; set; }
        public int NumberOfTransactionUsers { get; set; }
        public double TimePeriodMinutesConcurrentSessions { get; set; }
    }
}
