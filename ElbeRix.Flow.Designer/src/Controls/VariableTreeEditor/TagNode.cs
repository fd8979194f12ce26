/*
 * A tree node that carries an arbitrary Tag and raises TextChanged whenever its Text is set
 * through this type. It offers On… methods that raise the mouse-up and add-variable events. A
 * supplied predicate decides which node controls it shows.
 */
using Aga.Controls.Tree;
using ElbeRix.Flow.Engine.Model.Variables;
using System;
using System.Windows.Forms;
using Aga.Controls.Tree.NodeControls;

namespace ElbeRix.Flow.Designer.Controls.VariableTreeEditor
{
    class TagNode : Node
    {
        protected Func<NodeControl, bool> ShouldShowControlFunc;

        public event EventHandler? TextChanged;
        public event EventHandler? MouseUp;
        public event EventHandler<WorkflowVariable?>? AddVariableEvent;

        public object? Tag { get; set; }
        /// <summary>
        /// Because this property hides the base Text with new, assignments made through a
        /// Node-typed reference bypass it and raise no TextChanged.
        /// </summary>
        public new string Text
        {
            get { return base.Text; }
            set {
                base.Text = value;

                TextChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public TagNode(string name, Func<NodeControl, bool> shouldShowControl) : base(name)
        {
            ShouldShowControlFunc = shouldShowControl;
        }

        public void OnMouseUp()
        {
            MouseUp?.Invoke(this, EventArgs.Empty);
        }

        public void OnAddVariable(WorkflowVariable? variable)
        {
            AddVariableEvent?.Invoke(this, variable);
        }

        public bool ShouldShowControl(NodeControl control)
        {
            // A null predicate hides every control.
            return ShouldShowControlFunc?.Invoke(control) ?? false;
        }
    }
}
