/*
 * Chooses the tree-node icon for a script variable by the kind of trinket it wraps: record, table
 * or simple. Nodes without a named trinket, or with any other kind, get the base class icon.
 */
using Aga.Controls.Tree.NodeControls;
using Aga.Controls.Tree;
using System.Drawing;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Designer.CodeEditor;

namespace ElbeRix.Flow.Designer.Helpers;

internal class VariableNodeIcon : NodeIcon
{
    protected override Image GetIcon(TreeNodeAdv node)
    {
        if (!(node.Tag is NamedTrinket variable))
        {
            return base.GetIcon(node);
        }

        if (variable.Trinket is RecordTrinket)
        {
            return ScriptEditorIcons.RecordIcon;
        }

        if (variable.Trinket is TableTrinket)
        {
            return ScriptEditorIcons.TableIcon;
        }

        if (variable.Trinket is SimpleTrinket)
        {
            return ScriptEditorIcons.VariableIcon;
        }

        return base.GetIcon(node);
    }
}
