/*
 * A tree node with a Guid identifier fixed at construction. The name becomes the base Node's text.
 */
using Aga.Controls.Tree;
using System;

namespace ElbeRix.Flow.Designer.Model.Nodes
{
    public class IdentifiableTreeNode : Node
    {
        public IdentifiableTreeNode(Guid identifier, String name) : base(name)
        {
            Identifier = identifier;
        }

        public Guid Identifier { get; }
    }
}
