using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.MenuConfiguration
{
    public class SharedDesignerMenuItem
    {
        public Guid ItemIdentifier { get; set; }
        public SharedInboxConfiguration InboxConfigurationOrNull { get; set; }
        public SharedFlowMenuWorkflowItem WorkflowItemOrNull { get; set; }
        /// <summary>True when this item starts the given server object.</summary>
        public bool CanStartWorkflow(Guid serverObjectIdentifier) => WorkflowItemOrNull != null && WorkflowItemOrNull.ServerObjectIdentifier == serverObjectIdentifier;
    }
}
