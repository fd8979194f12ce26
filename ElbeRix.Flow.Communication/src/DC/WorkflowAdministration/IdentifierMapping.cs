/*
 * Pairs an old object and version Guid with the new object and version Guid.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.WorkflowAdministration
{
    public class IdentifierMapping
    {
        public Guid NewObject { get; set; }
        public Guid NewVersion { get; set; }
        public Guid OldObject { get; set; }
        public Guid OldVersion { get; set; }
    }
}
