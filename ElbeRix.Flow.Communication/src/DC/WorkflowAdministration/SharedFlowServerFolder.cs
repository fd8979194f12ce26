/*
 * Describes a server folder by Guid, name, parent Guid and optional subscription link, plus an
 * IsSubscribed flag.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.WorkflowAdministration
{
    public class SharedFlowServerFolder
    {
        public Guid Identifier { get; set; }
        public bool IsSubscribed { get; set; }
        public string Name { get; set; }
        public Guid ParentIdentifierOrEmptyGuid { get; set; }
        public string SubscriptionLinkOrNull { get; set; }
        public SharedFlowServerFolder()
        {
        }

        /// <summary>
        /// Chains to the four-argument constructor, passing a null link.
        /// </summary>
        public SharedFlowServerFolder(Guid identifier, string name, Guid parentIdentifierOrEmptyGuid) : this(identifier, name, parentIdentifierOrEmptyGuid, null)
        {
        }

        /// <summary>
        /// Neither constructor sets IsSubscribed, so it stays false and does not follow
        /// SubscriptionLinkOrNull.
        /// </summary>
        public SharedFlowServerFolder(Guid identifier, string name, Guid parentIdentifierOrEmptyGuid, string subscriptionLinkOrNull)
        {
            Identifier = identifier;
            Name = name;
            ParentIdentifierOrEmptyGuid = parentIdentifierOrEmptyGuid;
            SubscriptionLinkOrNull = subscriptionLinkOrNull;
        }
    }
}
