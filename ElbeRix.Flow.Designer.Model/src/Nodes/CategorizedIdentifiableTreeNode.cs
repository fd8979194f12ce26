/*
 * An identifiable tree node that also carries the Guid of its category, fixed at construction. The
 * menu item nodes derive from it.
 */
using System;

namespace ElbeRix.Flow.Designer.Model.Nodes
{
    public class CategorizedIdentifiableTreeNode : IdentifiableTreeNode
    {
        public CategorizedIdentifiableTreeNode(Guid categoryIdentifier, Guid identifier, String name) : base(identifier, name)
        {
            CategoryIdentifier = categoryIdentifier;
        }

        public Guid CategoryIdentifier { get; }
    }
}
