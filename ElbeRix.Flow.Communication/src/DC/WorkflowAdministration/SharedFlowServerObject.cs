/*
 * Describes a server object by identifier, package, metadata and versions, with a total version
 * count kept apart from Versions.Count, plus a scheduling flag, the current editor and the other
 * user holding a lock.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.WorkflowAdministration
{
    public class SharedFlowServerObject
    {
        public string LockedByOtherUserOrNull { get; set; }
        public Guid ApplicationPackageId { get; set; }
        public string CurrentEditor { get; set; }
        public Guid Identifier { get; set; }
        public SharedFlowServerObjectMetaData MetaData { get; set; }
        public bool Scheduled { get; set; }
        public int TotalVersionCount { get; set; }
        public List<SharedFlowServerObjectVersion> Versions { get; set; }
    }
}
