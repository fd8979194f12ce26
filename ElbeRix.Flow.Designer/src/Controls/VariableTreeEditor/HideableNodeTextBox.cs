/*
 * A tree text box that hides itself on rows where the row's TagNode rejects it, and accepts only
 * empty text or a valid, non-reserved variable name. On Enter, it either starts editing or opens
 * the add-variable menu at the row's screen point.
 */
using System.Drawing;
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting;
using System.Linq;
using System.Windows.Forms;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Designer.Controls.VariableTreeEditor
{
    class HideableNodeTextBox : NodeTextBox
    {
        public override Size MeasureSize(TreeNodeAdv node, DrawContext context)
        {
            if (node.Tag is TagNode tagNode && !tagNode.ShouldShowControl(this))
               return Size.Empty;
            return base.MeasureSize(node, context);
        }

        protected override bool ValidateNode(TreeNodeAdv node)
        {
            if (!(node.Tag is TagNode tagNode))
                return true;

            var textValue = tagNode.Text;

            // Empty text counts as valid; otherwise the name must pass WorkflowVariable's name
            // check and must not be a script keyword.
            return string.IsNullOrEmpty(textValue) || (WorkflowVariable.IsValidName(textValue) && !FlowScriptExpression.IsReservedKeyword(textValue));
        }

        protected override Color GetInvalidNodeTextColor()
        {
            return Color.Red;
        }

        public override void KeyDown(KeyEventArgs args)
        {
            if (args.KeyCode == Keys.Return && EditEnabled)
            {
                var node = Parent?.CurrentNode?.Tag as TagNode;

                // A row whose TagNode carries a Tag is edited in place, and Handled stops further
                // processing of Enter.
                if (node?.Tag != null)
                {
                    BeginEdit();
                    args.Handled = true;
                }
                else
                {
                    // The menu opens only if the tree holds an AddVariableNodeControl and the
                    // current row allows that control.
                    if (Parent?.NodeControls?.OfType<AddVariableNodeControl>().FirstOrNone().TryGetValue(out var addVariableNodeControl) == true &&
                        node?.ShouldShowControl(addVariableNodeControl) == true)
                    {
                        // A new positioner for each key press means its row cache matches the tree
                        // as it is now.
                        var positioner = new FindNodePositioner(Parent, Parent.RowHeight);
                        var point = positioner.GetPoint(Parent.CurrentNode);
                        addVariableNodeControl.ShowAddMenu(node, point);
                    }
                }
            }

            // The base handler still runs for every key, including an Enter that was handled
            // above.
            base.KeyDown(args);
        }
    }
}
