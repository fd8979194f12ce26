/*
 * Wraps the engine's VariableUsage so it can be stored: XML keeps only Path and ExpectedType, and
 * setting Path parses them back into a usage. The expected type is also kept in a field, so it
 * survives an empty path and is applied when a usage is parsed.
 */
using System;
using System.Xml.Serialization;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Designer.Util
{
    /// <summary>
    /// A variable reference held by a step configuration. It is stored as its path ("name" or
    /// "name.member") and the expected variable shape.
    /// </summary>
    [Serializable]
    public class DesignerVariableUsage
    {
        public DesignerVariableUsage()
        {
        }

        public DesignerVariableUsage(VariableUsage variableUsage)
        {
            VariableUsage = variableUsage;
        }

        [XmlIgnore]
        public VariableUsage VariableUsage { get; set; }

        /// <summary>The path of the reference ("name.member"), as stored.</summary>
        public string Path
        {
            get => VariableUsage?.ToString();
            // Parsing uses the current ExpectedType, and an ExpectedType set afterwards is pushed
            // into the usage, so either property order ends with the same type. Empty text clears
            // the usage.
            set => VariableUsage = string.IsNullOrEmpty(value) ? null : VariableUsage.Parse(value, ExpectedType);
        }

        public WorkflowVariable.VariableType ExpectedType
        {
            get => VariableUsage?.ExpectedType ?? expectedType;
            set
            {
                expectedType = value;
                if (VariableUsage != null)
                    VariableUsage.ExpectedType = value;
            }
        }

        private WorkflowVariable.VariableType expectedType = WorkflowVariable.VariableType.Unknown;

        /// <summary>
        /// Both conversions turn null into null, so a missing reference passes through unchanged.
        /// </summary>
        public static implicit operator DesignerVariableUsage(VariableUsage variableUsage) =>
            variableUsage == null ? null : new DesignerVariableUsage(variableUsage);

        public static implicit operator VariableUsage(DesignerVariableUsage designerVariableUsage) =>
            designerVariableUsage?.VariableUsage;

        public override string ToString() => VariableUsage?.ToString() ?? string.Empty;

        /// <summary>
        /// Two wrappers are equal when their usages are equal. Two empty wrappers are equal, and an
        /// empty one hashes to 0 to match.
        /// </summary>
        public override bool Equals(object obj) => obj is DesignerVariableUsage other && Equals(VariableUsage, other.VariableUsage);

        public override int GetHashCode() => VariableUsage?.GetHashCode() ?? 0;
    }
}
