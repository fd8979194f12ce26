/*
 * Tree column control that draws an italic "New..." label and, when the mouse is released on it,
 * opens a drop-down under the cursor built from the caption and value pairs given to the
 * constructor. Choosing an entry passes its value, cast to WorkflowVariable, to the clicked row's
 * TagNode through OnAddVariable. MeasureSize returns an empty size when the row's TagNode rejects
 * this control, so the label takes no room there.
 */
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;
using ElbeRix.Flow.Designer.CodeEditor;
using ElbeRix.Flow.Engine.Model.Variables;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ElbeRix.Flow.Designer.Controls.VariableTreeEditor
{
    class AddVariableNodeControl : NodeControl
    {
        /// <summary>
        /// Caption and variable pairs, kept as given, so menu entries appear in constructor
        /// argument order.
        /// </summary>
        private readonly KeyValuePair<string, object>[] _items;

        public AddVariableNodeControl(params KeyValuePair<string, object>[] items)
        {
            _items = items;
        }

        public override void MouseUp(TreeNodeAdvMouseEventArgs args)
        {
            base.MouseUp(args);

            // A Tag that is not a TagNode becomes null; the menu still opens, but clicks do
            // nothing because of the null-conditional call.
            ShowAddMenu(args.Node.Tag as TagNode, Cursor.Position);
        }

        public void ShowAddMenu(TagNode node, Point point)
        {
            var dropDown = new ToolStripDropDown();
            foreach (var toolStripMenuItem in _items.Select(kv =>
            {
                var toolstripMenuItem = new ToolStripMenuItem(kv.Key);
                // The checks run in sequence, so a value matching several types keeps the last
                // matching icon, and a value matching none gets no image.
                if (kv.Value is RecordVariable)
                {
                    toolstripMenuItem.Image = ScriptEditorIcons.RecordIcon;
                }
                if (kv.Value is TableVariable)
                {
                    toolstripMenuItem.Image = ScriptEditorIcons.TableIcon;
                }
                if (kv.Value is SimpleVariable)
                {
                    toolstripMenuItem.Image = ScriptEditorIcons.VariableIcon;
                }
                // A value that is not a WorkflowVariable reaches OnAddVariable as null.
                toolstripMenuItem.Click += (a, b) => node?.OnAddVariable(kv.Value as WorkflowVariable);

                // AutoSize must be off for the fixed width of 80 to be applied.
                toolstripMenuItem.AutoSize = false;
                toolstripMenuItem.Width = 80;
                return toolstripMenuItem;
            }))
            {
                dropDown.Items.Add(toolStripMenuItem);
            }

            dropDown.Show(point,ToolStripDropDownDirection.BelowRight);
        }

        public override void Draw(TreeNodeAdv node, DrawContext context)
        {
            using (var font = new Font(context.Font, FontStyle.Italic))
            {
                context.Graphics.DrawString("New...", font, Brushes.Black, context.Bounds.Location);
            }
        }

        public override Size MeasureSize(TreeNodeAdv node, DrawContext context)
        {
            var treeNode = node.Tag as TagNode;
            // Comparing with false lets a null node fall through to measuring, so only an explicit
            // false hides the label.
            if (treeNode?.ShouldShowControl(this)==false)
                return Size.Empty;
            return TextRenderer.MeasureText("New...", Parent.Font);
        }
    }
}
