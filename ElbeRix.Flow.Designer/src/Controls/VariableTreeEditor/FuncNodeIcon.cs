/*
 * Node icon whose image is computed by a caller-supplied function of the row's Tag; releasing the
 * mouse on it is forwarded to the tree's first AddVariableNodeControl, opening the same add menu.
 */
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;
using ElbeRix.Flow.Designer.CodeEditor;
using System;
using System.Drawing;
using System.Linq;

namespace ElbeRix.Flow.Designer.Controls.VariableTreeEditor
{
    class FuncNodeIcon<T> : NodeIcon where T : Node
    {
        private readonly Func<T, Image> _iconFunc;

        public FuncNodeIcon(Func<T, Image> getIcon)
        {
            this._iconFunc = getIcon;
        }
        public override void MouseUp(TreeNodeAdvMouseEventArgs args)
        {
            base.MouseUp(args);
            this.Parent.NodeControls.FirstOrDefault(control => control is AddVariableNodeControl)?.MouseUp(args);
        }
        protected override Image GetIcon(TreeNodeAdv node)
        {
            // A Tag not of type T reaches the function as null.
            return this._iconFunc(node.Tag as T);
        }
    }
}
