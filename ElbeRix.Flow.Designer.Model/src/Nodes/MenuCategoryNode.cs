/*
 * A menu category node whose identifier is taken from the shared category's Identifier. The name
 * is passed separately.
 */
using ElbeRix.Flow.Communication.DC.MenuConfiguration;
using System;

namespace ElbeRix.Flow.Designer.Model.Nodes
{
    public class MenuCategoryNode : IdentifiableTreeNode
    {
        public MenuCategoryNode(SharedFlowMenuCategory category, String name) : base(category.Identifier, name)
        {
        }
    }
}
