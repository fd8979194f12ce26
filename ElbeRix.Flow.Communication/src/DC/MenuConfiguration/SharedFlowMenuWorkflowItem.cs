/*
 * A menu entry that starts a server object, with the roles allowed to start it; the containing
 * entry can borrow its ItemIdentifier.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.MenuConfiguration
{
    public class SharedFlowMenuWorkflowItem
    {
        public bool HasSwimlanes { get; set; }
        public Guid ItemIdentifier { get; set; }
        public List<string> RolesWhichCanStartWorkflow { get; set; }
        public Guid ServerObjectIdentifier { get; set; }
    }
}
