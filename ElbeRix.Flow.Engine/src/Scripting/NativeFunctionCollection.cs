/*
 * Wraps .NET delegates as functions that scripts can call. The constructor parses the signature
 * text into trimmed parameter names and a lowercased result kind. Invoke turns positional
 * arguments into a dictionary keyed by those names before calling the delegate. Infer gives the
 * shape of the result while a script is checked. NativeFunctionCollection keeps registered
 * functions in order, and AddToScope copies them into a FlowScriptScope, which keys them by name
 * without regard to case.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Scripting
{
    /// <summary>
    /// A function written in .NET that scripts can call. Its signature names the parameters and
    /// the kind of result: "(name, value) => $simple" ($void, $simple, $record, $table).
    /// Arguments reach the function by parameter name.
    /// </summary>
    public sealed class NativeFunction
    {
        /// <summary>
        /// The params group takes everything up to the first ')', and the result group takes the
        /// word characters after '$'; for example "(a, b) =&gt; $table" gives params "a, b" and
        /// result "table".
        /// </summary>
        private static readonly Regex SignaturePattern = new Regex(@"^\s*\(\s*(?<params>[^)]*)\)\s*=>\s*\$(?<result>\w+)\s*$");

        private readonly Func<IReadOnlyDictionary<string, Trinket>, Trinket> function;
        private readonly Func<IReadOnlyList<WorkflowVariable>, WorkflowVariable> inferOrNull;

        public NativeFunction(string name, string signature, Func<IReadOnlyDictionary<string, Trinket>, Trinket> function,
            Func<IReadOnlyList<WorkflowVariable>, WorkflowVariable> inferOrNull = null)
        {
            // A null signature is matched as empty text, so it fails with the ArgumentException
            // below rather than a NullReferenceException.
            var match = SignaturePattern.Match(signature ?? string.Empty);
            if (!match.Success)
            {
                throw new ArgumentException("Function signature '" + signature + "' is not of the form (a, b) => $result", nameof(signature));
            }
            Name = name;
            // Empty entries are dropped, so "()" yields no parameters, and "( x , y )" yields x
            // and y. Duplicate names stay in the list, but Invoke keeps only the last argument
            // given for such a name.
            Parameters = match.Groups["params"].Value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(p => p.Trim()).ToList();
            // Lowercased so that "$Table" and "$table" select the same case in Infer.
            Result = match.Groups["result"].Value.ToLowerInvariant();
            Signature = signature;
            this.function = function ?? throw new ArgumentNullException(nameof(function));
            this.inferOrNull = inferOrNull;
        }

        public string Name { get; }

        public string Signature { get; }

        public IReadOnlyList<string> Parameters { get; }

        /// <summary>void, simple, record or table.</summary>
        public string Result { get; }

        /// <summary>
        /// The arguments must hold at least as many items as there are parameters. Items past that
        /// count are not passed to the delegate.
        /// </summary>
        internal Trinket Invoke(IReadOnlyList<Trinket> arguments)
        {
            var named = new Dictionary<string, Trinket>();
            for (var i = 0; i < Parameters.Count; i++)
            {
                named[Parameters[i]] = arguments[i];
            }
            return function(named);
        }

        /// <summary>
        /// A custom inference that returns null rejects the arguments and reports the error at
        /// position. Without one, the shape depends only on Result: an empty record or table named
        /// "_", and a simple variable for "simple", "void" and any other kind.
        /// </summary>
        internal WorkflowVariable Infer(IReadOnlyList<WorkflowVariable> arguments, int position)
        {
            if (inferOrNull != null)
            {
                return inferOrNull(arguments) ?? throw new FlowScriptException("Function " + Name + " cannot be used with these arguments", position);
            }
            switch (Result)
            {
                case "record":
                    return new RecordVariable("_", Enumerable.Empty<WorkflowVariable>());
                case "table":
                    return new TableVariable("_", Enumerable.Empty<WorkflowVariable>());
                default:
                    return new SimpleVariable("_");
            }
        }
    }

    /// <summary>The functions a script can call while it is checked or run.</summary>
    public class FlowScriptScope
    {
        /// <summary>
        /// Names are compared with OrdinalIgnoreCase, so "Upper" and "upper" find the same
        /// function.
        /// </summary>
        private readonly Dictionary<string, NativeFunction> functions = new Dictionary<string, NativeFunction>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Adds (or replaces) a function.</summary>
        public void Add(NativeFunction function) => functions[function.Name] = function;

        /// <summary>
        /// Returns null for an unknown name. A null name throws ArgumentNullException from the
        /// dictionary.
        /// </summary>
        public NativeFunction Find(string name) => functions.TryGetValue(name, out var function) ? function : null;

        public IEnumerable<NativeFunction> Functions => functions.Values;
    }

    /// <summary>A set of native functions, registered once and added to the scope of each script run.</summary>
    public class NativeFunctionCollection
    {
        private readonly List<NativeFunction> functions = new List<NativeFunction>();

        public IEnumerable<NativeFunction> Functions => functions;

        /// <summary>Registers <paramref name="function"/> under <paramref name="name"/>; see <see cref="NativeFunction"/> for the signature.</summary>
        public void Register(string name, string signature, Func<IReadOnlyDictionary<string, Trinket>, Trinket> function) =>
            functions.Add(new NativeFunction(name, signature, function));

        /// <summary>
        /// The protected overload lets derived collections supply an inference delegate. The public
        /// overload leaves it null, so Infer falls back to the result kind.
        /// </summary>
        protected void Register(string name, string signature, Func<IReadOnlyDictionary<string, Trinket>, Trinket> function,
            Func<IReadOnlyList<WorkflowVariable>, WorkflowVariable> infer) =>
            functions.Add(new NativeFunction(name, signature, function, infer));

        /// <summary>
        /// Functions are added in registration order through Add, which replaces by name. When two
        /// functions share a name, the one added last wins.
        /// </summary>
        public void AddToScope(FlowScriptScope scope)
        {
            foreach (var function in functions)
            {
                scope.Add(function);
            }
        }
    }
}
