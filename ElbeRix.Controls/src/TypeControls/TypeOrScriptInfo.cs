using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ElbeRix.Flow.Connector.Util;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Controls.TypeControls
{
    /// <summary>What a type-or-script editor edits: the value, its .NET type, the choices of an enum and the variables a script may use.</summary>
    public class TypeOrScriptInfo
    {
        public Type ControlType { get; set; }

        public List<string> EnumValues { get; set; }

        public IVariableSpace VariableSpace { get; set; }

        public TypeOrScriptValue CurrentValue { get; set; }

        /// <summary>The choices for a TypeControl: the enum values, each its own key.</summary>
        internal IDictionary<object, string> AllowedValues =>
            (EnumValues ?? new List<string>()).Distinct().ToDictionary(v => (object)v, v => v);

        internal Type EditType => EnumValues?.Count > 0 ? typeof(Enum) : Nullable.GetUnderlyingType(ControlType ?? typeof(string)) ?? ControlType ?? typeof(string);
    }

    /// <summary>
    /// One row of a "values for scripts" list: shows a script value and lets the user give the
    /// constant that stands for it (for a test run). The script itself stays.
    /// </summary>
    public class TypeValueForScriptControl : UserControl
    {
        private readonly Label scriptLabel;
        private readonly TypeControl typeControl;

        public TypeValueForScriptControl()
        {
            scriptLabel = new Label { Dock = DockStyle.Left, Width = 200, TextAlign = ContentAlignment.MiddleLeft, AutoEllipsis = true, Font = new Font("Segoe UI", 8.25f) };
            typeControl = new TypeControl { Dock = DockStyle.Fill, BorderStyle = BorderStyle.FixedSingle };
            Controls.Add(typeControl);
            Controls.Add(scriptLabel);
            Height = 24;
        }

        public TypeOrScriptInfo TypeOrScriptInfo { get; private set; }

        public void Bind(TypeOrScriptInfo info)
        {
            TypeOrScriptInfo = info;
            var value = info.CurrentValue;
            var script = value?.GetScriptValue();
            scriptLabel.Text = script;
            typeControl.Bind(info.EditType, info.AllowedValues, (v, isScript) =>
            {
                // The constant is stored beside the script: setting the value and then the script
                // again leaves a script value that carries the constant.
                value.Set(v, false);
                value.Set(script, true);
            }, true);
            if (value != null && !value.IsNull)
            {
                typeControl.SetValue(value.GetObjectValue(), true);
            }
        }
    }
}
