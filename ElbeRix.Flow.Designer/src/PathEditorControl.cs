/*
 * Edits one route: its label, how its conditions combine, and a list of condition rows, each a
 * SimplifiedRuleEditorControl bound to one shared variable space. Bind fills the rows from a rule
 * collection, and RuleCollection reads them back as a new collection on every get. The control's
 * height follows the rule list editor docked at its bottom. Label edits and rule changes are
 * re-raised as LabelTextChanged and RulesChanged with this control as sender.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using ElbeRix.Controls.ListEditor;
using ElbeRix.Flow.Designer.Rules;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Designer
{

    public partial class PathEditorControl : UserControl
    {
        public PathEditorControl()
        {
            InitializeComponent();
        }

        public event EventHandler RulesChanged;
        protected void OnRulesChanged(object sender, EventArgs args)
        {
            if (this.RulesChanged != null)
                this.RulesChanged(sender, args);
        }

        public bool BottomBorder { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            this.ruleListEditor.Resize += ruleEditorControl_Resize;
            this.ruleListEditor.AddButtonClick += ruleListEditorControl_AddButtonClick;
            this.ruleListEditor.RemoveButtonClick += ruleEditorControl_RemoveButtonClick;
            this.labelTextBox.TextChanged += (a, b) =>
            {
                if (this.LabelTextChanged != null)
                    this.LabelTextChanged(this, new EventArgs());
            };
            // Forwarded with null event args, so handlers cannot rely on args.
            this.ruleListEditor.RulesChanged += (a, b) => OnRulesChanged(this, null);

            base.OnLoad(e);
        }

        /// <summary>
        /// Call before rows are added, because CreateNewConditionEditor binds new rows to
        /// VariableSpace. A null rulesOrNull leaves the rows and the height unchanged.
        /// </summary>
        public void Bind(WorkflowVariableCollection variableSpace, FlowRuleCollection rulesOrNull)
        {
            this.VariableSpace = variableSpace;

            if (rulesOrNull != null)
            {
                var currentTop = this.ruleListEditor.Top;

                // Conditions
                foreach (var rule in rulesOrNull.Rules)
                {
                    var ruleEditor = this.CreateNewConditionEditor();
                    // A rule that is not a SimplifiedRule becomes null through the as cast, and
                    // its editor gets the same null Bind as a fresh one.
                    ruleEditor.Bind(this.VariableSpace, rule as SimplifiedRule);
                    this.ruleListEditor.Controls.Add(ruleEditor);
                }

                // Example: a list top of 62 and a list height of 27 give 62 + 27 + 1 = 90.
                this.Height = currentTop + this.ruleListEditor.Height + 1;
            }
        }

        /// <summary>
        /// Every row this control creates holds a SimplifiedRuleEditorControl, which the Cast
        /// expects.
        /// </summary>
        public FlowRuleCollection RuleCollection => new FlowRuleCollection()
        {
            Rules = this.ruleListEditor.RowContentControls.Cast<SimplifiedRuleEditorControl>()
                .Select(c => c.Rule).Cast<FlowRule>().ToList()
        };

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (this.BottomBorder)
            {
                e.Graphics.DrawLine(Pens.Black, 0, this.Height - 1, this.ClientSize.Width, this.Height - 1);
            }
        }

        public string LabelText
        {
            get => this.labelTextBox.Text;
            set => this.labelTextBox.Text = value;
        }

        public event EventHandler LabelTextChanged;

        public string TargetStepName
        {
            set => this.targetStepLabel.Text = "→ " + value;
        }

        /// <summary>
        /// Setting Cancel when the list editor holds a single control stops that control from being
        /// removed.
        /// </summary>
        private void ruleEditorControl_RemoveButtonClick(object sender, ListEditorControl.RemoveButtonClickEventArgs e)
        {
            if (this.ruleListEditor.Controls.Count == 1)
            {
                MessageBox.Show("There must be at least one rule.");
                e.Cancel = true;
            }
        }

        private void ruleListEditorControl_AddButtonClick(object sender, ListEditorControl.AddButtonClickEventArgs e)
        {
            e.ControlToAdd = this.CreateNewConditionEditor();
        }

        public WorkflowVariableCollection VariableSpace { get; private set; }

        private SimplifiedRuleEditorControl CreateNewConditionEditor()
        {
            var conditionEditor = new SimplifiedRuleEditorControl();
            conditionEditor.Bind(this.VariableSpace, null);
            return conditionEditor;
        }

        private void ruleEditorControl_Resize(object sender, EventArgs e)
        {
            // Keeps this control's bottom at the list editor's bottom: a top of 62 and a height of
            // 40 give 102.
            this.Height = this.ruleListEditor.Top + this.ruleListEditor.Height;
        }

        private void conditionRelationCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 3 is the fourth item, None of the other routes are taken. It cuts the list to
            // one blank condition editor and disables the list. Any other choice re-enables the
            // list but keeps whatever rows are there.
            if (this.conditionRelationCombo.SelectedIndex == 3)
            {
                this.ruleListEditor.SuspendLayout();
                this.ruleListEditor.Controls.Clear();
                this.ruleListEditor.Controls.Add(this.CreateNewConditionEditor());
                this.ruleListEditor.Enabled = false;
                this.ruleListEditor.ResumeLayout();
            }
            else
            {
                this.ruleListEditor.Enabled = true;
            }
        }
    }
}
