/*
 * Defines expression nodes and the two environments they work in. Each Expr evaluates to a Trinket
 * at run time and infers a WorkflowVariable shape at check time, and the two paths mirror each
 * other. RunEnvironment.Read and CheckEnvironment.Lookup resolve a name first in local variables,
 * then up the parent chain built by ForRow for map rows, and last in the trinket space or variable
 * space. Function calls find a NativeFunction in the scope and check the argument count on both
 * paths. Errors carry the failing node's Position. Variables reports the root names read, which
 * Statement.Variables collects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Scripting
{
    /// <summary>What a running script sees: its own variables, the trinket space and the functions.</summary>
    internal sealed class RunEnvironment
    {
        /// <summary>
        /// Names written by the script and, in a row environment, the row's fields. They shadow
        /// both the parent chain and the trinket space.
        /// </summary>
        private readonly Dictionary<string, Trinket> locals = new Dictionary<string, Trinket>();
        private readonly ITrinketSpace trinkets;
        private readonly RunEnvironment parent;

        public RunEnvironment(ITrinketSpace trinkets, FlowScriptScope scope)
        {
            // Null arguments fall back to an empty trinket dictionary and a new scope, so Read and
            // CallExpr get non-null values from here.
            this.trinkets = trinkets ?? new TrinketDictionary();
            Scope = scope ?? new FlowScriptScope();
        }

        private RunEnvironment(RunEnvironment parent, RecordTrinket row)
        {
            this.parent = parent;
            // A row environment shares the parent's trinket space and scope. Only its locals are
            // new, filled from the row's fields.
            trinkets = parent.trinkets;
            Scope = parent.Scope;
            foreach (var field in row)
            {
                locals[field.Key] = field.Value;
            }
        }

        /// <summary>The environment inside a row: its fields are variables, then everything seen here.</summary>
        public RunEnvironment ForRow(RecordTrinket row) => new RunEnvironment(this, row);

        public FlowScriptScope Scope { get; }

        /// <summary>
        /// Resolves a name from its own locals, then the parent chain, then the trinket space,
        /// whose value is awaited. For example, inside a map over rows with a field a, the name a
        /// means the row's field even when the script also assigned an a.
        /// </summary>
        public async ValueTask<Trinket> Read(string name, int position)
        {
            if (locals.TryGetValue(name, out var local))
            {
                return local;
            }
            if (parent != null)
            {
                return await parent.Read(name, position).ConfigureAwait(false);
            }
            if (trinkets.TryRead(name, out var task))
            {
                return await task.ConfigureAwait(false);
            }
            // Only a name found nowhere fails, and the error uses the reading expression's
            // position.
            throw new FlowScriptException("Variable '" + name + "' has no value", position);
        }

        /// <summary>
        /// Writes always go to this environment's own locals, never to a parent or the trinket
        /// space, so from then on the local hides any space value of that name.
        /// </summary>
        public void Write(string name, Trinket value) => locals[name] = value;
    }

    /// <summary>What a script is checked against: its own variables, the variable space and the known functions.</summary>
    internal sealed class CheckEnvironment
    {
        private readonly Dictionary<string, WorkflowVariable> locals = new Dictionary<string, WorkflowVariable>();
        private readonly CheckEnvironment parent;

        public CheckEnvironment(IVariableSpace space, FlowScriptScope scope)
        {
            Space = space ?? EmptyVariableSpace.Instance;
            Scope = scope ?? new FlowScriptScope();
        }

        /// <summary>
        /// Chains to the public constructor to share Space and Scope, then copies each member of
        /// the record or table shape in as a local.
        /// </summary>
        private CheckEnvironment(CheckEnvironment parent, ComplexVariable row) : this(parent.Space, parent.Scope)
        {
            this.parent = parent;
            foreach (var member in row.Members)
            {
                locals[member.Key] = member.Value;
            }
        }

        /// <summary>The environment inside a row of <paramref name="table"/>: its columns are variables, then everything seen here.</summary>
        public CheckEnvironment ForRow(ComplexVariable table) => new CheckEnvironment(this, table);

        public IVariableSpace Space { get; }

        public FlowScriptScope Scope { get; }

        public WorkflowVariable Lookup(string name, int position)
        {
            if (locals.TryGetValue(name, out var local))
            {
                return local;
            }
            if (parent != null)
            {
                return parent.Lookup(name, position);
            }
            // At the root, the variable space is the last place searched; a null from it becomes
            // an error at the reading position.
            return Space.GetVariableOrNull(name) ?? throw new FlowScriptException("Cannot resolve variable '" + name + "'", position);
        }

        /// <summary>
        /// The shape is cloned under the defined name, so the local's own name matches its key even
        /// when inference produced a shape named "_".
        /// </summary>
        public void Define(string name, WorkflowVariable shape) => locals[name] = shape.CloneAndRename(name);
    }

    internal abstract class Expr
    {
        protected Expr(int position)
        {
            Position = position;
        }

        public int Position { get; }

        public abstract ValueTask<Trinket> Evaluate(RunEnvironment env);

        /// <summary>The shape of the value (simple, record with members, table with columns); throws when the expression cannot work.</summary>
        public abstract WorkflowVariable Infer(CheckEnvironment env);

        /// <summary>The variables (root names) the expression reads.</summary>
        public virtual IEnumerable<string> Variables => Enumerable.Empty<string>();

        /// <summary>
        /// Each read builds a new simple shape named "_". Code that binds a shape to a name renames
        /// a clone, as Define and RecordExpr do.
        /// </summary>
        protected static WorkflowVariable Simple => new SimpleVariable("_");
    }

    internal sealed class LiteralExpr : Expr
    {
        public LiteralExpr(Trinket value, int position) : base(position)
        {
            Value = value;
        }

        public Trinket Value { get; }

        /// <summary>
        /// A literal needs no environment and completes synchronously.
        /// </summary>
        public override ValueTask<Trinket> Evaluate(RunEnvironment env) => new ValueTask<Trinket>(Value);

        public override WorkflowVariable Infer(CheckEnvironment env) => Simple;
    }

    internal sealed class VariableExpr : Expr
    {
        public VariableExpr(string name, int position) : base(position)
        {
            Name = name;
        }

        public string Name { get; }

        public override ValueTask<Trinket> Evaluate(RunEnvironment env) => env.Read(Name, Position);

        public override WorkflowVariable Infer(CheckEnvironment env) => env.Lookup(Name, Position);

        /// <summary>
        /// A variable read is the only leaf that reports a name; the other overrides either gather
        /// names from their children or report none.
        /// </summary>
        public override IEnumerable<string> Variables => new[] { Name };
    }

    internal sealed class MemberExpr : Expr
    {
        public MemberExpr(Expr target, string member, int position) : base(position)
        {
            Target = target;
            Member = member;
        }

        public Expr Target { get; }

        public string Member { get; }

        public override async ValueTask<Trinket> Evaluate(RunEnvironment env)
        {
            var target = await Target.Evaluate(env).ConfigureAwait(false);
            // At run time only a record has fields. The error message tells a missing field apart
            // from a target that is not a record.
            if (target is RecordTrinket record && record.TryGetValue(Member, out var value))
            {
                return value;
            }
            throw new FlowScriptException(target is RecordTrinket ? "The record has no field " + Member : "Field " + Member + " is read from a value that is not a record", Position);
        }

        public override WorkflowVariable Infer(CheckEnvironment env)
        {
            var target = Target.Infer(env);
            // The check mirrors Evaluate: the target must infer as a RecordVariable that holds the
            // member.
            if (target is RecordVariable record && record.Members.TryGetValue(Member, out var member))
            {
                return member;
            }
            // The message names the variable only when the target is a plain variable read. For
            // example, a.b.c with no c reports "the value", because the target of c is a.b.
            var name = Target is VariableExpr v ? v.Name : "the value";
            throw new FlowScriptException("Cannot resolve field " + Member + " on variable '" + name + "'", Position);
        }

        public override IEnumerable<string> Variables => Target.Variables;
    }

    internal sealed class RecordExpr : Expr
    {
        public RecordExpr(IReadOnlyList<KeyValuePair<string, Expr>> fields, int position) : base(position)
        {
            Fields = fields;
        }

        public IReadOnlyList<KeyValuePair<string, Expr>> Fields { get; }

        public override async ValueTask<Trinket> Evaluate(RunEnvironment env)
        {
            var values = new List<KeyValuePair<string, Trinket>>();
            foreach (var field in Fields)
            {
                // Fields are evaluated one after another in the written order, and the record
                // keeps that order.
                values.Add(new KeyValuePair<string, Trinket>(field.Key, await field.Value.Evaluate(env).ConfigureAwait(false)));
            }
            return new RecordTrinket(values);
        }

        public override WorkflowVariable Infer(CheckEnvironment env) =>
            new RecordVariable("_", Fields.Select(f => f.Value.Infer(env).CloneAndRename(f.Key)));

        public override IEnumerable<string> Variables => Fields.SelectMany(f => f.Value.Variables);
    }

    /// <summary>table(A, B): an empty table with these columns.</summary>
    internal sealed class EmptyTableExpr : Expr
    {
        public EmptyTableExpr(IReadOnlyList<string> columns, int position) : base(position)
        {
            Columns = columns;
        }

        public IReadOnlyList<string> Columns { get; }

        /// <summary>
        /// Needs no environment; the table has the named columns and no rows.
        /// </summary>
        public override ValueTask<Trinket> Evaluate(RunEnvironment env) => new ValueTask<Trinket>(TableTrinket.Empty(Columns));

        public override WorkflowVariable Infer(CheckEnvironment env) => new TableVariable("_", Columns);
    }

    internal sealed class UnaryExpr : Expr
    {
        public UnaryExpr(string op, Expr operand, int position) : base(position)
        {
            Op = op;
            Operand = operand;
        }

        public string Op { get; }

        public Expr Operand { get; }

        public override async ValueTask<Trinket> Evaluate(RunEnvironment env)
        {
            var value = await Operand.Evaluate(env).ConfigureAwait(false);
            // "-" negates a number and "*" turns a value into a table through Operations.ToTable.
            // Any other operator is taken as logical not of the operand's truth.
            switch (Op)
            {
                case "-":
                    return NumericTrinket.Create(-Operations.Number(value, Position));
                case "*":
                    return Operations.ToTable(value, Position);
                default:
                    return BooleanTrinket.Get(!Operations.Truth(value, Position));
            }
        }

        public override WorkflowVariable Infer(CheckEnvironment env)
        {
            var operand = Operand.Infer(env);
            if (Op == "*")
            {
                // "*" on a table gives the same shape back. On a record it gives a table whose
                // columns are the record's members, so a record with members a and b becomes a
                // table with columns a and b.
                if (operand is TableVariable)
                {
                    return operand;
                }
                if (operand is RecordVariable record)
                {
                    return new TableVariable("_", record.Members.Values);
                }
                throw new FlowScriptException("Only a record can be made into a table with *", Position);
            }
            // Every other unary operator needs a simple operand and gives a simple value.
            Operations.RequireSimple(operand, Op, Position);
            return Simple;
        }

        public override IEnumerable<string> Variables => Operand.Variables;
    }

    internal sealed class BinaryExpr : Expr
    {
        public BinaryExpr(string op, Expr left, Expr right, int position) : base(position)
        {
            Op = op;
            Left = left;
            Right = right;
        }

        public string Op { get; }

        public Expr Left { get; }

        public Expr Right { get; }

        public override async ValueTask<Trinket> Evaluate(RunEnvironment env)
        {
            var left = await Left.Evaluate(env).ConfigureAwait(false);
            switch (Op)
            {
                // "and" and "or" short-circuit: the right side is evaluated only when the left
                // does not decide the result, so "false and f()" never calls f. Both give
                // booleans, not the operand values.
                case "and":
                    return Operations.Truth(left, Position) ? BooleanTrinket.Get(Operations.Truth(await Right.Evaluate(env).ConfigureAwait(false), Right.Position)) : BooleanTrinket.False;
                case "or":
                    return Operations.Truth(left, Position) ? BooleanTrinket.True : BooleanTrinket.Get(Operations.Truth(await Right.Evaluate(env).ConfigureAwait(false), Right.Position));
            }
            // All other operators evaluate both sides, left first, and hand the work to
            // Operations.Binary.
            var right = await Right.Evaluate(env).ConfigureAwait(false);
            return await Operations.Binary(Op, left, right, Position).ConfigureAwait(false);
        }

        public override WorkflowVariable Infer(CheckEnvironment env)
        {
            var left = Left.Infer(env);
            var right = Right.Infer(env);
            // When either side of "&" is complex, both must be, and the result is a table whose
            // columns are the left side's members. For example, a record with a table gives a
            // table with the record's columns.
            if (Op == "&" && (left is ComplexVariable || right is ComplexVariable))
            {
                var columns = left is ComplexVariable l ? l : (ComplexVariable)right;
                if (!(left is ComplexVariable) || !(right is ComplexVariable))
                {
                    throw new FlowScriptException("& joins records and tables, or texts; not a record with a text", Position);
                }
                return new TableVariable("_", columns.Members.Values);
            }
            // Equality between two complex values is allowed and gives a simple value. Every other
            // combination must be simple on both sides.
            if ((Op == "==" || Op == "!=") && left is ComplexVariable && right is ComplexVariable)
            {
                return Simple;
            }
            Operations.RequireSimple(left, Op, Left.Position);
            Operations.RequireSimple(right, Op, Right.Position);
            return Simple;
        }

        public override IEnumerable<string> Variables => Left.Variables.Concat(Right.Variables);
    }

    internal sealed class CallExpr : Expr
    {
        public CallExpr(string name, IReadOnlyList<Expr> arguments, int position) : base(position)
        {
            Name = name;
            Arguments = arguments;
        }

        public string Name { get; }

        public IReadOnlyList<Expr> Arguments { get; }

        public override async ValueTask<Trinket> Evaluate(RunEnvironment env)
        {
            // The function is found and its argument count checked before any argument is
            // evaluated, so a bad call fails without running the arguments.
            var function = Find(env.Scope);
            var values = new List<Trinket>();
            foreach (var argument in Arguments)
            {
                values.Add(await argument.Evaluate(env).ConfigureAwait(false));
            }
            try
            {
                // A null result from the function becomes the empty string trinket.
                return function.Invoke(values) ?? StringTrinket.Empty;
            }
            catch (FlowScriptException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new FlowScriptException("Function " + Name + " failed: " + ex.Message, Position);
            }
        }

        public override WorkflowVariable Infer(CheckEnvironment env)
        {
            var function = Find(env.Scope);
            var shapes = Arguments.Select(a => a.Infer(env)).ToList();
            // The function computes its own result shape from the argument shapes.
            return function.Infer(shapes, Position);
        }

        private NativeFunction Find(FlowScriptScope scope)
        {
            // Unknown names and wrong argument counts both fail at the call's position. For
            // example, a two-parameter function called with three arguments reports "takes 2
            // argument(s), not 3".
            var function = scope.Find(Name) ?? throw new FlowScriptException("Unknown function '" + Name + "'", Position);
            if (function.Parameters.Count != Arguments.Count)
            {
                throw new FlowScriptException("Function " + Name + " takes " + function.Parameters.Count + " argument(s), not " + Arguments.Count, Position);
            }
            return function;
        }

        public override IEnumerable<string> Variables => Arguments.SelectMany(a => a.Variables);
    }

    /// <summary>map rows as record: a table with one row per row of <c>rows</c>, computed by <c>record</c> with the row's fields as variables.</summary>
    internal sealed class MapExpr : Expr
    {
        public MapExpr(Expr source, Expr projection, int position) : base(position)
        {
            Source = source;
            Projection = projection;
        }

        public Expr Source { get; }

        public Expr Projection { get; }

        public override async ValueTask<Trinket> Evaluate(RunEnvironment env)
        {
            var source = await Source.Evaluate(env).ConfigureAwait(false);
            List<RecordTrinket> rows;
            switch (source)
            {
                case TableTrinket table:
                    rows = await table.ToRecords().ConfigureAwait(false);
                    break;
                case RecordTrinket record:
                    // A single record is treated as a table with one row.
                    rows = new List<RecordTrinket> { record };
                    break;
                default:
                    throw new FlowScriptException("map needs a table (or a record)", Source.Position);
            }
            var results = new List<RecordTrinket>();
            foreach (var row in rows)
            {
                // Each row runs in a child environment whose locals are the row's fields. The
                // projection reads fields as plain names and falls back to outer variables for
                // anything else.
                var value = await Projection.Evaluate(env.ForRow(row)).ConfigureAwait(false);
                results.Add(value as RecordTrinket ?? throw new FlowScriptException("map ... as needs a record for each row", Projection.Position));
            }
            // Columns come from the first result's keys. Later rows are read by those names: a
            // missing field becomes the empty string and extra fields are dropped. With no rows
            // the table has no columns.
            var columns = results.Count > 0 ? results[0].Keys.ToList() : new List<string>();
            return new TableTrinket(new MemoryTableTrinketDataProvider(columns,
                results.Select(r => columns.Select(c => r.TryGetValue(c, out var v) ? v : StringTrinket.Empty))), columns);
        }

        public override WorkflowVariable Infer(CheckEnvironment env)
        {
            // Accepts any complex source shape and infers the projection in a row environment
            // whose locals are the source's members.
            var source = Source.Infer(env) as ComplexVariable
                ?? throw new FlowScriptException("map needs a table (or a record)", Source.Position);
            var projection = Projection.Infer(env.ForRow(source)) as RecordVariable
                ?? throw new FlowScriptException("map ... as needs a record for each row", Projection.Position);
            // The result's columns are the members of the projection's record shape.
            return new TableVariable("_", projection.Members.Values);
        }

        public override IEnumerable<string> Variables => Source.Variables.Concat(Projection.Variables);
    }
}
