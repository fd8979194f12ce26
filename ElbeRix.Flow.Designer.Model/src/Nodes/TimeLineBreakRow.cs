/*
 * A node that holds only text and always reports itself a leaf.
 */
using Aga.Controls.Tree;
using System;

namespace ElbeRix.Flow.Designer.Model.Nodes
{
    public class TimeLineBreakRow : Node
    {
        public TimeLineBreakRow(String text) : base(text)
        {
        }

        public override Boolean IsLeaf => true;
    }
}
