/*
 * Name lookup for workflow variables: the interface supplies throwing lookup, null-returning
 * lookup and membership tests, and the extensions build typed lookups, expression parsing,
 * layering and exclusion on top of them. ChainedVariableSpace layers two spaces so that inner
 * names hide outer ones, and EmptyVariableSpace replaces a missing side so a chain never holds
 * null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Engine.Model.Variables
{
    /// <summary>The variables a step can see, by name.</summary>
    public interface IVariableSpace : IEnumerable<WorkflowVariable>
    {
        /// <summary>The variable; throws when there is none.</summary>
        WorkflowVariable GetVariable(string variableName);

        /// <summary>
        /// Returns null when the name is absent; the extension methods use this to test a
        /// variable's kind without catching exceptions.
        /// </summary>
        WorkflowVariable GetVariableOrNull(string variableName);

        bool ContainsVariable(string variableName);
    }

    public static class VariableSpaceExtensions
    {
        /// <summary>
        /// A null usage gives false without calling into the usage.
        /// </summary>
        public static bool CanResolve(this IVariableSpace space, VariableUsage usage) => usage != null && usage.CanResolveVariable(space);

        /// <summary>
        /// Throws InvalidCastException both when the resolved variable is of another kind and when
        /// resolution yields null, because "as T" turns null into null.
        /// </summary>
        public static T Resolve<T>(this IVariableSpace space, VariableUsage usage) where T : WorkflowVariable =>
            usage.ResolveVariable(space) as T ?? throw new InvalidCastException("Variable '" + usage + "' is not a " + typeof(T).Name);

        /// <summary>
        /// False both when the name is absent and when it names a variable of another kind.
        /// </summary>
        public static bool ContainsSimpleVariable(this IVariableSpace space, string name) => space.GetVariableOrNull(name) is SimpleVariable;

        public static bool ContainsTableVariable(this IVariableSpace space, string name) => space.GetVariableOrNull(name) is TableVariable;

        public static TableVariable GetTableVariable(this IVariableSpace space, string name) =>
            space.GetVariableOrNull(name) as TableVariable ?? throw new KeyNotFoundException("No table variable '" + name + "'");

        /// <summary>The variable or member an expression such as "{order.lines}" names, or null.</summary>
        public static WorkflowVariable GetVariableFromExpressionOrNull(this IVariableSpace space, string expression)
        {
            if (string.IsNullOrWhiteSpace(expression))
            {
                return null;
            }
            // Whitespace, then every leading and trailing brace, then whitespace again are
            // stripped, so " { order.lines } " becomes "order.lines" and "{{x}}" becomes "x".
            var text = expression.Trim().Trim('{', '}').Trim();
            // If any part between path separators is not a valid name, this returns null before
            // parsing is attempted.
            if (text.Split(VariableUsage.PathSeparator).Any(p => !WorkflowVariable.IsValidName(p.Trim())))
            {
                return null;
            }
            // The Unknown type is passed because the expression alone does not say what kind the
            // variable is.
            return VariableUsage.Parse(text, WorkflowVariable.VariableType.Unknown).ResolveVariableOrNull(space);
        }

        /// <summary>A space that looks in <paramref name="inner"/> first, then in <paramref name="outer"/>.</summary>
        public static ChainedVariableSpace Chain(this IVariableSpace outer, IVariableSpace inner) => new ChainedVariableSpace(inner, outer);

        /// <summary>The space without the variables of these names.</summary>
        public static IVariableSpace Exclude(this IVariableSpace space, IEnumerable<string> names)
        {
            // The names are copied into a HashSet so that each variable is checked against them in
            // constant time; duplicate names are harmless.
            var excluded = new HashSet<string>(names);
            return new WorkflowVariableCollection(space.Where(v => !excluded.Contains(v.Name)));
        }
    }

    /// <summary>Looks up a name in <see cref="Inner"/> first, then in <see cref="Outer"/>; inner variables hide outer ones.</summary>
    public class ChainedVariableSpace : IVariableSpace
    {
        public ChainedVariableSpace(IVariableSpace inner, IVariableSpace outer)
        {
            // A null side is replaced by the empty space so lookups below need no null checks.
            Inner = inner ?? EmptyVariableSpace.Instance;
            Outer = outer ?? EmptyVariableSpace.Instance;
        }

        public IVariableSpace Inner { get; }

        public IVariableSpace Outer { get; }

        public WorkflowVariable GetVariable(string variableName) =>
            GetVariableOrNull(variableName) ?? throw new KeyNotFoundException("Cannot resolve variable '" + variableName + "'");

        /// <summary>
        /// Inner wins: if both spaces hold "x", the inner "x" is returned.
        /// </summary>
        public WorkflowVariable GetVariableOrNull(string variableName) =>
            Inner.GetVariableOrNull(variableName) ?? Outer.GetVariableOrNull(variableName);

        public bool ContainsVariable(string variableName) => Inner.ContainsVariable(variableName) || Outer.ContainsVariable(variableName);

        public IEnumerator<WorkflowVariable> GetEnumerator()
        {
            // Tracks names already yielded so hidden outer variables are skipped: inner {a, b} and
            // outer {b, c} yield a, inner b, then c.
            var seen = new HashSet<string>();
            foreach (var variable in Inner.Concat(Outer))
            {
                if (seen.Add(variable.Name))
                {
                    yield return variable;
                }
            }
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A space without variables.</summary>
    public sealed class EmptyVariableSpace : IVariableSpace
    {
        /// <summary>
        /// A single shared instance; the private constructor keeps it the only one.
        /// </summary>
        public static readonly EmptyVariableSpace Instance = new EmptyVariableSpace();

        private EmptyVariableSpace()
        {
        }

        /// <summary>
        /// Throws for every name, matching the interface's rule that GetVariable throws when
        /// nothing is found.
        /// </summary>
        public WorkflowVariable GetVariable(string variableName) => throw new KeyNotFoundException("Cannot resolve variable '" + variableName + "'");

        public WorkflowVariable GetVariableOrNull(string variableName) => null;

        public bool ContainsVariable(string variableName) => false;

        public IEnumerator<WorkflowVariable> GetEnumerator() => Enumerable.Empty<WorkflowVariable>().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
