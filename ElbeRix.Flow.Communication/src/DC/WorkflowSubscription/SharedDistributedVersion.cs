/*
 * Records a distributed version of a server object: identifiers, origin version number, comment,
 * time, and whether its data was saved on disc.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.WorkflowSubscription
{
    public class SharedDistributedVersion
    {
        public string Comment { get; set; }
        public int OriginVersionNumber { get; set; }
        public Guid ServerObjectIdentifier { get; set; }
        public bool VersionDataSavedOnDisc { get; set; }
        public Guid VersionIdentifier { get; set; }
        public DateTime When { get; set; }
    }
}
