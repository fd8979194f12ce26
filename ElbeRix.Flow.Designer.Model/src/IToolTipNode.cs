/*
 * Contract for nodes that can supply tooltip text, which is null when there is none.
 */
using System;

namespace ElbeRix.Flow.Designer.Model
{
    public interface IToolTipNode
    {
        String? ToolTip { get; }
    }
}
