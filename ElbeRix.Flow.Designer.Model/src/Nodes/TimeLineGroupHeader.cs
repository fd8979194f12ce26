/*
 * A node that holds only text, always reports itself a leaf, and carries a ShowVerticalLine flag
 * fixed at construction.
 */
using Aga.Controls.Tree;
using System;

namespace ElbeRix.Flow.Designer.Model.Nodes
{
    public class TimeLineGroupHeader : Node
    {
        public TimeLineGroupHeader(String text, Boolean showVerticalLine) : base(text)
        {
            ShowVerticalLine = showVerticalLine;
        }

        public Boolean ShowVerticalLine { get; }

        public override Boolean IsLeaf => true;
    }
}
