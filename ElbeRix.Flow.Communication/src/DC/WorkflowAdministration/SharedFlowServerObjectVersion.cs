/*
 * Holds one version of a server object with its check-in data, state, number and dependency lists.
 * Small helpers give the check-in time in local time and tell whether the state counts as
 * committed, and an extension derives the next version number.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.WorkflowAdministration
{
    public class SharedFlowServerObjectVersion
    {
        public DateTime CheckInTime { get; set; }
        public string CheckInUser { get; set; }
        public string CommittMessageOrNull { get; set; }
        public List<Guid> DirectDependenciesOrNull { get; set; }
        public ServerObjectVersionError Errors { get; set; }
        public bool IsActiveVersion { get; set; }
        public string PublishMessageOrNull { get; set; }
        public Guid ServerObjectIdentifier { get; set; }
        public Guid SourceVersionIdentityOrEmpty { get; set; }
        public ServerObjectVersionState State { get; set; }
        public Guid VersionIdentifier { get; set; }
        public Dictionary<string, string> VersionMetaData { get; set; }
        public int VersionNumber { get; set; }
        /// <summary>
        /// Local times are returned as is, while Utc and Unspecified are both treated as UTC and
        /// converted to local.
        /// </summary>
        public DateTime CheckInTimeAsLocal() => CheckInTime.Kind == DateTimeKind.Local ? CheckInTime : DateTime.SpecifyKind(CheckInTime, DateTimeKind.Utc).ToLocalTime();

        /// <summary>
        /// Published versions count as committed too.
        /// </summary>
        public bool IsCommitted() => State == ServerObjectVersionState.Committed || State == ServerObjectVersionState.Published;

        /// <summary>
        /// Starts as an empty list, unlike DirectDependenciesOrNull.
        /// </summary>
        public List<Guid> VersionDependencies { get; set; } = new List<Guid>();
    }

    public static class SharedFlowServerObjectVersionExtensions
    {
        /// <summary>The number the next committed version gets: 1 when nothing is committed yet.</summary>
        public static int NextVersionNumber(this SharedFlowServerObjectVersion lastCommittedOrNull) => (lastCommittedOrNull?.VersionNumber ?? 0) + 1;
    }
}
