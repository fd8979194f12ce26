/*
 * A leaf node for one version of a server object, built from a SharedFlowServerObjectVersion plus
 * flags that the caller works out. The version's state sets two flags. The node copies identifiers
 * and number as they are and exposes the commit message as its tooltip. Only the two sharing flags
 * can change afterwards.
 */
using Aga.Controls.Tree;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using System;

namespace ElbeRix.Flow.Designer.Model.Nodes
{
    public class FlowVersionNode : Node, IToolTipNode
    {
        public FlowVersionNode(String text, SharedFlowServerObjectVersion version, Boolean isTop, Boolean isBottom, Boolean isCreatedByUser, Boolean isSharedVersion, Boolean isLatestShared) : base(text)
        {
            ObjectIdentifier = version.ServerObjectIdentifier;
            IsActive = version.IsActiveVersion;
            VersionNumber = version.VersionNumber;
            VersionIdentifier = version.VersionIdentifier;
            // Published means the Checked_in state exactly. Any other state reports false, so this
            // flag and IsAbandon are never both true.
            HasBeenPublished = version.State.Equals(ServerObjectVersionState.Checked_in);
            IsAbandon = version.State.Equals(ServerObjectVersionState.Abandon);
            // IsTop and IsBottom come from the caller, which knows where the version sits in its
            // list. The node cannot derive them itself.
            IsTop = isTop;
            IsBottom = isBottom;
            IsCreatedByUser = isCreatedByUser;
            Comment = version.CommittMessageOrNull;
            IsShared = isSharedVersion;
            IsLatestShared = isLatestShared;
        }

        public Guid ObjectIdentifier { get; }
        public Guid VersionIdentifier { get; }
        public Int32 VersionNumber { get; }
        public Boolean IsActive { get; }
        public Boolean IsAbandon { get; }
        public Boolean HasBeenPublished { get; }
        public override Boolean IsLeaf => true;
        public Boolean IsTop { get; }
        public Boolean IsBottom { get; }
        public Boolean IsCreatedByUser { get; }
        public String? Comment { get; }
        /// <summary>
        /// The tooltip is the commit message, so a version without one gives a null tooltip.
        /// </summary>
        public String? ToolTip => Comment;
        /// <summary>
        /// These two flags can be set, so the sharing status can be updated after construction.
        /// Every other value is fixed.
        /// </summary>
        public Boolean IsShared { get; set; }
        public Boolean IsLatestShared { get; set; }


    }
}
