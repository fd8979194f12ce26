using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.MenuConfiguration
{
    public class SharedDesignerMenuItem
    {
        private Guid itemIdentifier;

        /// <summary>The entry's identifier: unless set, that of its workflow item or inbox (the menu tree's nodes carry it).</summary>
        public Guid ItemIdentifier
        {
            get { return itemIdentifier != Guid.Empty ? itemIdentifier : WorkflowItemOrNull?.ItemIdentifier ?? InboxConfigurationOrNull?.Identifier ?? Guid.Empty; }
            set { itemIdentifier = value; }
        }
        public SharedInboxConfiguration InboxConfigurationOrNull { get; set; }
        public SharedFlowMenuWorkflowItem WorkflowItemOrNull { get; set; }
        /// <summary>True when this item starts the given server object.</summary>
        public bool CanStartWorkflow(Guid serverObjectIdentifier) => WorkflowItemOrNull != null && WorkflowItemOrNull.ServerObjectIdentifier == serverObjectIdentifier;
    }
}
