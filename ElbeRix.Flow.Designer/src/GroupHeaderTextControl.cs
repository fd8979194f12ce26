/*
 * Displays the text of group header rows in a tree: nodes tagged with a TimeLineGroupHeader show
 * its Text, and every other node shows an empty label. All four editor methods throw
 * NotSupportedException, so the control only displays text and cannot be used to edit a label.
 */
using System.Drawing;
using System.Windows.Forms;
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;
using ElbeRix.Flow.Designer.Model.Nodes;

namespace ElbeRix.Flow.Designer
{
    class GroupHeaderTextControl : BaseTextControl
    {
        public override string GetLabel(TreeNodeAdv node)
        {
            return node.Tag is TimeLineGroupHeader header ? header.Text : string.Empty;
        }

        protected override Size CalculateEditorSize(EditorContext context)
        {
            throw new System.NotSupportedException();
        }

        protected override void DoApplyChanges(TreeNodeAdv node, Control editor)
        {
            throw new System.NotSupportedException();
        }

        protected override Control CreateEditor(TreeNodeAdv node)
        {
            throw new System.NotSupportedException();
        }

        protected override void DisposeEditor(Control editor)
        {
            throw new System.NotSupportedException();
        }
    }
}
