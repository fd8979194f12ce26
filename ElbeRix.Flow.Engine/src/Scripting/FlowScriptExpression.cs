using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Scripting
{
    /// <summary>
    /// A FlowScript expression, e.g. <c>order.total * 1.25</c>, <c>[name: user.name, count: 2]</c> or
    /// <c>*[a: 1] &amp; [a: 2]</c>. It is read when first used; a malformed expression throws
    /// a <see cref="FlowScriptException"/> from <see cref="Check"/> and <see cref="Evaluate"/>.
    /// </summary>
    [Serializable]
    public class FlowScriptExpression
    {
        [NonSerialized]
        private Expr parsed;
        [NonSerialized]
        private FlowScriptException parseError;
        [NonSerialized]
        private WorkflowVariable returnVariable;

        public FlowScriptExpression(string code) : this(code, FlowScriptContext.LatestVersion)
        {
        }

        public FlowScriptExpression(string code, FlowScriptVersion version)
        {
            Code = code ?? string.Empty;
            Version = version;
        }

        private string code;

        /// <summary>The expression as written (settable so that packing can restore it).</summary>
        public string Code
        {
            get => code;
            set
            {
                code = value ?? string.Empty;
                parsed = null;
                parseError = null;
            }
        }

        public FlowScriptVersion Version { get; set; }

        /// <summary>The shape of the value, as found by the last successful <see cref="Check"/>.</summary>
        public WorkflowVariable ReturnVariable => returnVariable;

        /// <summary>True for the words the language reserves (let, return, if, else, and, or, not, true, false, table), in any case.</summary>
        public static bool IsReservedKeyword(string name) => name != null && Parser.Keywords.Contains(name);

        internal Expr Parsed
        {
            get
            {
                if (parsed == null && parseError == null)
                {
                    try
                    {
                        parsed = Parser.ParseExpression(Code);
                    }
                    catch (FlowScriptException ex)
                    {
                        parseError = ex;
                    }
                }
                if (parseError != null)
                {
                    throw new FlowScriptException(parseError.Message);
                }
                return parsed;
            }
        }

        /// <summary>True when the expression reads without syntax errors.</summary>
        public bool IsWellFormed
        {
            get
            {
                try
                {
                    return Parsed != null;
                }
                catch (FlowScriptException)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Checks the expression against the variables of <paramref name="variableSpace"/>; inside
        /// <paramref name="scopeOrNull"/> (a table, or a record) its columns or fields are variables too.
        /// Throws a <see cref="FlowScriptException"/> that says what is wrong.
        /// </summary>
        public ValueTask Check(IVariableSpace variableSpace, VariableUsage scopeOrNull = null) => Check(variableSpace, scopeOrNull, null);

        public ValueTask Check(IVariableSpace variableSpace, VariableUsage scopeOrNull, FlowScriptScope functionsOrNull)
        {
            var space = WithScope(variableSpace, scopeOrNull);
            returnVariable = Parsed.Infer(new CheckEnvironment(space, functionsOrNull));
            return default;
        }

        /// <summary>The shape of the value, or null when the expression does not check.</summary>
        public async ValueTask<WorkflowVariable> TryGetReturnVariableOrNull(IVariableSpace variableSpace)
        {
            try
            {
                await Check(variableSpace).ConfigureAwait(false);
                return returnVariable;
            }
            catch (FlowScriptException)
            {
                return null;
            }
            catch (InvalidCastException)
            {
                return null;
            }
        }

        /// <summary>True when the whole expression is one variable name.</summary>
        public bool TryGetSingleVariable(out string variableName)
        {
            variableName = IsWellFormed && parsed is VariableExpr v ? v.Name : null;
            return variableName != null;
        }

        public bool IsSingleVariable => TryGetSingleVariable(out _);

        /// <summary>True when the whole expression is variable.field.</summary>
        public bool TryGetSingleDotAccessor(out string variableName, out string fieldName)
        {
            if (IsWellFormed && parsed is MemberExpr m && m.Target is VariableExpr v)
            {
                variableName = v.Name;
                fieldName = m.Member;
                return true;
            }
            variableName = fieldName = null;
            return false;
        }

        public bool CanResolveVariable(string variableName, IVariableSpace variableSpace) =>
            variableSpace != null && variableSpace.ContainsVariable(variableName);

        /// <summary>The names of the variables the expression reads.</summary>
        public IEnumerable<string> GetUsedVariableNames() => IsWellFormed ? Parsed.Variables.Distinct() : Enumerable.Empty<string>();

        /// <summary>Computes the value with the variables of <paramref name="trinkets"/>.</summary>
        public ValueTask<Trinket> Evaluate(ITrinketSpace trinkets) => Evaluate(trinkets, null);

        public ValueTask<Trinket> Evaluate(ITrinketSpace trinkets, FlowScriptScope functionsOrNull) =>
            Parsed.Evaluate(new RunEnvironment(trinkets, functionsOrNull));

        public override string ToString() => Code;

        /// <summary>The space seen inside a table scope: the table's columns (or the record's fields), then the space.</summary>
        internal static IVariableSpace WithScope(IVariableSpace space, VariableUsage scopeOrNull)
        {
            if (scopeOrNull == null)
            {
                return space;
            }
            var scope = new VariableUsage(WorkflowVariable.VariableType.Unknown, scopeOrNull.Path).ResolveVariableOrNull(space) as ComplexVariable
                ?? throw new FlowScriptException("Cannot resolve list '" + scopeOrNull + "'");
            return new ChainedVariableSpace(scope.ToVariableCollection(), space);
        }
    }

    /// <summary>
    /// A FlowScript program: statements (let x = e; x = e; if (c) { ... } else { ... }; f(x); return e;).
    /// Its value is the value of the first return reached.
    /// </summary>
    public class FlowScriptProgram
    {
        private BlockStatement parsed;
        private FlowScriptException parseError;

        public FlowScriptProgram(string code, FlowScriptContext context)
        {
            Code = code ?? string.Empty;
            Context = context ?? new FlowScriptContext(FlowScriptContext.LatestVersion);
        }

        public string Code { get; }

        public FlowScriptContext Context { get; }

        private BlockStatement Parsed
        {
            get
            {
                if (parsed == null && parseError == null)
                {
                    try
                    {
                        parsed = Parser.ParseProgram(Code);
                    }
                    catch (FlowScriptException ex)
                    {
                        parseError = ex;
                    }
                }
                if (parseError != null)
                {
                    throw new FlowScriptException(parseError.Message);
                }
                return parsed;
            }
        }

        /// <summary>Checks every statement against <paramref name="variableSpace"/>; throws a <see cref="FlowScriptException"/> that says what is wrong.</summary>
        public ValueTask Check(IVariableSpace variableSpace) => Check(variableSpace, null);

        public ValueTask Check(IVariableSpace variableSpace, FlowScriptScope functionsOrNull)
        {
            CheckReturns(variableSpace, functionsOrNull);
            return default;
        }

        private List<WorkflowVariable> CheckReturns(IVariableSpace variableSpace, FlowScriptScope functionsOrNull)
        {
            var returns = new List<WorkflowVariable>();
            Parsed.Check(new CheckEnvironment(variableSpace, functionsOrNull), returns);
            var first = returns.FirstOrDefault();
            var different = returns.Skip(1).FirstOrDefault(r => r.GetType() != first.GetType()
                || (first is ComplexVariable c && !WorkflowVariable.AreComplexContentsEqual(c, (ComplexVariable)r)));
            if (different != null)
            {
                throw new FlowScriptException("The program returns values of different shapes (" + WorkflowVariable.KindName(first.Type) + " and " + WorkflowVariable.KindName(different.Type) + ")");
            }
            return returns;
        }

        /// <summary>The shape of the returned value, or null when the program does not check or returns nothing.</summary>
        public ValueTask<WorkflowVariable> TryGetReturnValueOrNull(IVariableSpace variableSpace)
        {
            try
            {
                return new ValueTask<WorkflowVariable>(CheckReturns(variableSpace, null).FirstOrDefault());
            }
            catch (FlowScriptException)
            {
                return new ValueTask<WorkflowVariable>((WorkflowVariable)null);
            }
        }

        /// <summary>The names of the variables the program's expressions read (none when it does not read).</summary>
        public IEnumerable<string> GetUsedVariableNames()
        {
            try
            {
                return Parsed.Variables.Distinct();
            }
            catch (FlowScriptException)
            {
                return Enumerable.Empty<string>();
            }
        }

        /// <summary>
        /// Runs the program with the variables of <paramref name="trinkets"/>; <paramref name="addFunctions"/>
        /// can add native functions to the scope first. Returns the returned value, or null when the program returns nothing.
        /// </summary>
        public async ValueTask<Trinket> Execute(ITrinketSpace trinkets, Action<FlowScriptScope> addFunctions = null)
        {
            var scope = new FlowScriptScope();
            addFunctions?.Invoke(scope);
            var completion = await Parsed.Execute(new RunEnvironment(trinkets, scope)).ConfigureAwait(false);
            return completion.Returned ? completion.Value : null;
        }

        public override string ToString() => Code;
    }
}
