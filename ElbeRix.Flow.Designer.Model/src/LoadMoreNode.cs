/*
 * Tree node whose only content is the label for loading all versions.
 */
using Aga.Controls.Tree;

namespace ElbeRix.Flow.Designer.Model
{
    public class LoadMoreNode : Node
    {
        public LoadMoreNode() : base("Load all versions")
        {
        }
    }
}
