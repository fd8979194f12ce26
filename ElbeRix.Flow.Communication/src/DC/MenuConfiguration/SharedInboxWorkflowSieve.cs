/*
 * Names one workflow of an inbox, with that workflow's current version header when present.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.MenuConfiguration
{
    public class SharedInboxWorkflowSieve
    {
        public SharedWorkflowHeader CurrentVersionHeaderOrNull { get; set; }
        public Guid WorkflowIdentity { get; set; }
    }
}
