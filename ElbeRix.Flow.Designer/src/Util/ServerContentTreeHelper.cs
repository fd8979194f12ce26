using Aga.Controls.Tree;
using ElbeRix.Flow.Designer.Model.Nodes;

namespace ElbeRix.Flow.Designer.Util
{
    public static class ServerContentTreeHelper
    {
        /// <summary>True when the node is a subscription folder or lies inside one (its content comes from another environment and is read-only here).</summary>
        public static bool IsSubscribedOrChildOfSubscribed(this TreeNodeAdv node)
        {
            for (var current = node; current != null; current = current.Parent)
            {
                if (current.Tag is SubscriptionTreeNode)
                    return true;
            }
            return false;
        }
    }
}
