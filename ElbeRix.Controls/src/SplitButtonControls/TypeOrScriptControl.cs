/*
 * Edits one value that is either a constant or a script: a narrow mode button opens a menu that
 * switches between a typed constant editor and a script editor, and only one of them sits in the
 * editor panel at a time. Bind reads the current value of the bound info to choose the mode and
 * preload the matching editor. Both editors report edits through OnValueChanged, which writes the
 * value with its script flag into that current value and then raises ValueChangedAction. Edits are
 * ignored while no info, or an info without a current value, is bound.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ElbeRix.Controls.TypeControls;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Controls.SplitButtonControls
{
    /// <summary>
    /// Edits a TypeOrScriptValue: a mode button ("C" constant / "S" script, its menu switches)
    /// beside a TypeControl for a constant of the bound type or a ScriptControl for a template
    /// string. Every change is written into TypeOrScriptInfo.CurrentValue and reported by
    /// ValueChangedAction.
    /// </summary>
    public class TypeOrScriptControl : UserControl
    {
        private readonly Button modeButton;
        private readonly Panel editorPanel;
        private readonly TypeControl typeControl;
        private readonly ScriptControl scriptControl;
        private bool isScript;

        public TypeOrScriptControl()
        {
            modeButton = new Button { Dock = DockStyle.Left, Width = 24, FlatStyle = FlatStyle.Flat, TabStop = false, Font = new Font("Segoe UI", 7f, FontStyle.Bold) };
            modeButton.FlatAppearance.BorderSize = 0;
            var menu = new ContextMenuStrip();
            menu.Items.Add("Constant", null, (s, e) => SwitchMode(false));
            menu.Items.Add("Script", null, (s, e) => SwitchMode(true));
            // The menu opens just below the button's bottom edge.
            modeButton.Click += (s, e) => menu.Show(modeButton, new Point(0, modeButton.Height));
            editorPanel = new Panel { Dock = DockStyle.Fill };
            typeControl = new TypeControl { Dock = DockStyle.Fill };
            scriptControl = new ScriptControl { Dock = DockStyle.Fill };
            Controls.Add(editorPanel);
            Controls.Add(modeButton);
            BackColor = Color.White;
            Height = 22;
            ShowMode();
        }

        /// <summary>Raised after the value changed (it is already in TypeOrScriptInfo.CurrentValue).</summary>
        public event Action ValueChangedAction;

        public TypeOrScriptInfo TypeOrScriptInfo { get; private set; }

        public void Bind(TypeOrScriptInfo info)
        {
            TypeOrScriptInfo = info;
            var value = info.CurrentValue;
            // A null current value starts in constant mode.
            isScript = value != null && value.IsScriptValue;
            typeControl.Bind(info.EditType, info.AllowedValues, OnValueChanged, true);
            scriptControl.Bind(info.VariableSpace, OnValueChanged);
            // A null or IsNull value leaves both editors with whatever content they already had.
            if (value != null && !value.IsNull)
            {
                if (isScript)
                {
                    scriptControl.SetValue(value.GetScriptValue(), true);
                }
                else
                {
                    typeControl.SetValue(value.GetObjectValue(), true);
                }
            }
            ShowMode();
        }

        private void SwitchMode(bool script)
        {
            // Choosing the mode already shown does nothing and writes no value.
            if (isScript == script)
            {
                return;
            }
            isScript = script;
            ShowMode();
            // The other editor's current content becomes the value.
            if (script)
            {
                // The newly shown editor's content is written right away, flagged as script or
                // not, so the stored value always matches the visible mode.
                OnValueChanged(scriptControl.Value, true);
            }
            else
            {
                OnValueChanged(typeControl.Value, false);
            }
        }

        private void ShowMode()
        {
            modeButton.Text = isScript ? "S" : "C";
            // Clear only takes the other editor out of the panel; it stays in its field with its
            // content, so switching back restores what was typed.
            editorPanel.Controls.Clear();
            editorPanel.Controls.Add(isScript ? scriptControl : typeControl);
        }

        private void OnValueChanged(object value, bool script)
        {
            // Without a bound current value there is nowhere to write, so the edit is dropped and
            // no event is raised.
            if (TypeOrScriptInfo?.CurrentValue == null)
            {
                return;
            }
            TypeOrScriptInfo.CurrentValue.Set(value, script);
            ValueChangedAction?.Invoke();
        }

        protected override void OnGotFocus(EventArgs e)
        {
            // Focus is handed on to whichever editor is visible.
            base.OnGotFocus(e);
            (isScript ? (ITypeControl)scriptControl : typeControl).SetFocus();
        }
    }
}
