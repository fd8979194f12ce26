/*
 * Carries the data string of one version, identified by its version identifier, together with its
 * dependency lists and errors.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.WorkflowAdministration
{
    public class SharedFlowServerVersionData
    {
        public string Data { get; set; }
        public List<Guid> DirectDependenciesOrNull { get; set; }
        public ServerObjectVersionError Errors { get; set; }
        public List<Guid> VersionDependencies { get; set; }
        public Guid VersionIdentifier { get; set; }
    }
}
