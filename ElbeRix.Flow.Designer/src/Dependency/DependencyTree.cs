using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;

namespace ElbeRix.Flow.Designer
{
    /// <summary>
    /// A server object and the objects that use it, as a tree for the dependency overview. A node
    /// without a type marks a use that leads back to an object already on the path.
    /// </summary>
    public class DependencyTree
    {
        public DependencyTree(Guid identifier, ServerObjectType? type, string name, List<DependencyTree> children, DependencyTree parent)
        {
            Identifier = identifier;
            Type = type;
            Name = name;
            Children = children ?? new List<DependencyTree>();
            Parent = parent;
        }

        public Guid Identifier { get; }

        public ServerObjectType? Type { get; }

        public string Name { get; }

        public List<DependencyTree> Children { get; }

        public DependencyTree Parent { get; }

        /// <summary>True when this node or one above it is the object.</summary>
        public bool ContainsParent(Guid identifier)
        {
            for (var node = this; node != null; node = node.Parent)
            {
                if (node.Identifier == identifier)
                    return true;
            }
            return false;
        }

        public override string ToString() => Name;
    }

    /// <summary>The versions a version depends on (directly or not) and what they require.</summary>
    public class DependencyCollection
    {
        public List<Guid> Dependencies { get; set; } = new List<Guid>();

        public SharedFlowServerVersionPrerequisites Prerequisites { get; set; }
    }
}
