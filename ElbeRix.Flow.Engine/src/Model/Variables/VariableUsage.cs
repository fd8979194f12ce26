using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Model.Variables
{
    /// <summary>
    /// A reference to a variable or to a member of a record or table ("order.customer.name"),
    /// with the shape the user of the reference expects.
    /// </summary>
    [Serializable]
    public class VariableUsage : IEquatable<VariableUsage>
    {
        public const char PathSeparator = '.';

        public VariableUsage(WorkflowVariable.VariableType expectedType, params string[] path) : this(expectedType, (IEnumerable<string>)path)
        {
        }

        public VariableUsage(WorkflowVariable.VariableType expectedType, IEnumerable<string> path)
        {
            Path = (path ?? Enumerable.Empty<string>()).ToArray();
            if (Path.Length == 0 || Path.Any(string.IsNullOrEmpty))
            {
                throw new ArgumentException("A variable reference needs a name", nameof(path));
            }
            ExpectedType = expectedType;
        }

        protected VariableUsage()
        {
        }

        public WorkflowVariable.VariableType ExpectedType { get; set; }

        public WorkflowVariable.VariableType Type => ExpectedType;

        /// <summary>The variable name, then member names.</summary>
        public string[] Path { get; set; }

        public string RootName => Path[0];

        public bool IsMemberAccess => Path.Length > 1;

        /// <summary>Reads "name" or "name.member.member" (braces and spaces around it are ignored).</summary>
        public static VariableUsage Parse(string text) => Parse(text, WorkflowVariable.VariableType.Unknown);

        public static VariableUsage Parse(string text, WorkflowVariable.VariableType expectedType) =>
            new VariableUsage(expectedType, (text ?? string.Empty).Trim().Trim('{', '}').Split(PathSeparator).Select(p => p.Trim()));

        public static VariableUsage Simple(string name) => new VariableUsage(WorkflowVariable.VariableType.Simple, name);

        public static VariableUsage Record(string name) => new VariableUsage(WorkflowVariable.VariableType.Record, name);

        public static VariableUsage Table(string name) => new VariableUsage(WorkflowVariable.VariableType.Table, name);

        /// <summary>The referenced variable or member, or null when it is missing or has another shape.</summary>
        public WorkflowVariable ResolveVariableOrNull(IVariableSpace variableSpace)
        {
            var current = variableSpace?.GetVariableOrNull(RootName);
            for (var i = 1; current != null && i < Path.Length; i++)
            {
                current = current is ComplexVariable complex && complex.Members.TryGetValue(Path[i], out var member) ? member : null;
            }
            if (current == null)
            {
                return null;
            }
            return ExpectedType == WorkflowVariable.VariableType.Unknown || current.Type == ExpectedType ? current : null;
        }

        /// <summary>The referenced variable or member; throws when it is missing or has another shape.</summary>
        public WorkflowVariable ResolveVariable(IVariableSpace variableSpace) =>
            ResolveVariableOrNull(variableSpace) ?? throw new KeyNotFoundException(
                ExpectedType == WorkflowVariable.VariableType.Unknown
                    ? "Cannot resolve variable '" + this + "'"
                    : "Cannot resolve " + WorkflowVariable.KindName(ExpectedType) + " variable '" + this + "'");

        /// <summary>The referenced variable as a <typeparamref name="T"/>; throws when it is missing or of another kind.</summary>
        public T ResolveVariable<T>(IVariableSpace variableSpace) where T : WorkflowVariable =>
            ResolveVariable(variableSpace) as T ?? throw new InvalidCastException("Variable '" + this + "' is not a " + typeof(T).Name);

        /// <summary>The referenced variable when it resolves and is a <typeparamref name="T"/>, otherwise null.</summary>
        public T TryResolveVariableOrNull<T>(IVariableSpace variableSpace) where T : WorkflowVariable => ResolveVariableOrNull(variableSpace) as T;

        public bool CanResolveVariable(IVariableSpace variableSpace) => ResolveVariableOrNull(variableSpace) != null;

        /// <summary>The value the reference points at in <paramref name="trinkets"/>; throws when a variable or a record field is missing.</summary>
        public async ValueTask<Trinket> ResolveTrinket(ITrinketSpace trinkets)
        {
            if (!trinkets.TryRead(RootName, out var read))
            {
                throw new KeyNotFoundException("No value for variable '" + RootName + "'");
            }
            var current = await read.ConfigureAwait(false);
            for (var i = 1; i < Path.Length; i++)
            {
                if (!(current is RecordTrinket record) || !record.TryGetValue(Path[i], out current))
                {
                    throw new KeyNotFoundException("No field '" + Path[i] + "' in '" + string.Join(PathSeparator.ToString(), Path.Take(i)) + "'");
                }
            }
            return current;
        }

        public bool Equals(VariableUsage other) => other != null && other.Path.SequenceEqual(Path);

        public override bool Equals(object obj) => Equals(obj as VariableUsage);

        public override int GetHashCode() => ToString().GetHashCode();

        public override string ToString() => string.Join(PathSeparator.ToString(), Path);
    }
}
