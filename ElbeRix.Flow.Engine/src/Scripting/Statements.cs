/*
 * Defines the statement nodes of a small script language. Each node can run against a
 * RunEnvironment, check shapes against a CheckEnvironment, and report the root variable names its
 * expressions read. Running passes a Completion back up the tree: a return produces a returned
 * completion, and BlockStatement stops at the first one, so later statements don't run. Checking
 * visits every branch, including both arms of an if, and adds each return's inferred shape to the
 * shared returns list, so a script with several returns yields several shapes. Assignments define
 * or write names in the environment, so later statements see them in both passes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Scripting
{
    /// <summary>The result of running a statement: whether a return was reached, and its value.</summary>
    internal struct Completion
    {
        /// <summary>
        /// The default value, with Returned false, means control fell off the end without reaching
        /// a return. Callers test Returned, not Value.
        /// </summary>
        public static readonly Completion Normal = default;

        /// <summary>
        /// Only this constructor sets Returned, so any completion built from a value counts as a
        /// return, whatever the value.
        /// </summary>
        public Completion(Trinket value)
        {
            Returned = true;
            Value = value;
        }

        public bool Returned { get; }

        public Trinket Value { get; }
    }

    internal abstract class Statement
    {
        protected Statement(int position)
        {
            Position = position;
        }

        public int Position { get; }

        /// <summary>
        /// Gives Completion.Normal when control falls through, or a returned completion that each
        /// enclosing block passes straight up.
        /// </summary>
        public abstract ValueTask<Completion> Execute(RunEnvironment env);

        /// <summary>Checks the statement; the shapes of reached return values are added to <paramref name="returns"/>.</summary>
        public abstract void Check(CheckEnvironment env, List<WorkflowVariable> returns);

        /// <summary>The variables (root names) the statement's expressions read.</summary>
        public abstract IEnumerable<string> Variables { get; }
    }

    /// <summary>let name = value; and name = value; (a new variable, or a new value for one).</summary>
    internal sealed class AssignStatement : Statement
    {
        private readonly string name;
        private readonly Expr value;

        public AssignStatement(string name, Expr value, int position) : base(position)
        {
            this.name = name;
            this.value = value;
        }

        public override async ValueTask<Completion> Execute(RunEnvironment env)
        {
            // The value is computed before the write, so an assignment that reads its own name
            // sees the old value. Write touches only this environment's locals, so inside a row
            // environment the assignment stays in the row.
            env.Write(name, await value.Evaluate(env).ConfigureAwait(false));
            return Completion.Normal;
        }

        /// <summary>
        /// Records the inferred shape under the assigned name so later lookups resolve to it. A
        /// reassignment replaces the earlier shape.
        /// </summary>
        public override void Check(CheckEnvironment env, List<WorkflowVariable> returns) => env.Define(name, value.Infer(env));

        public override IEnumerable<string> Variables => value.Variables;
    }

    internal sealed class ReturnStatement : Statement
    {
        private readonly Expr value;

        public ReturnStatement(Expr value, int position) : base(position)
        {
            this.value = value;
        }

        public override async ValueTask<Completion> Execute(RunEnvironment env) =>
            new Completion(await value.Evaluate(env).ConfigureAwait(false));

        /// <summary>
        /// Adds the shape without stopping the check, so statements after a return are still
        /// checked and their returns also collected.
        /// </summary>
        public override void Check(CheckEnvironment env, List<WorkflowVariable> returns) => returns.Add(value.Infer(env));

        public override IEnumerable<string> Variables => value.Variables;
    }

    internal sealed class ExpressionStatement : Statement
    {
        private readonly Expr value;

        public ExpressionStatement(Expr value, int position) : base(position)
        {
            this.value = value;
        }

        public override async ValueTask<Completion> Execute(RunEnvironment env)
        {
            // The value is discarded; the statement exists only for what evaluating the expression
            // does, such as calling a function.
            await value.Evaluate(env).ConfigureAwait(false);
            return Completion.Normal;
        }

        /// <summary>
        /// The shape is discarded, but inference still throws when the expression cannot work.
        /// </summary>
        public override void Check(CheckEnvironment env, List<WorkflowVariable> returns) => value.Infer(env);

        public override IEnumerable<string> Variables => value.Variables;
    }

    internal sealed class IfStatement : Statement
    {
        private readonly Expr condition;
        private readonly Statement then;
        private readonly Statement otherwise;

        public IfStatement(Expr condition, Statement then, Statement otherwise, int position) : base(position)
        {
            this.condition = condition;
            this.then = then;
            this.otherwise = otherwise;
        }

        public override async ValueTask<Completion> Execute(RunEnvironment env)
        {
            // The condition's own position is passed to the truth test, so any error from it
            // points at the condition rather than the if.
            if (Operations.Truth(await condition.Evaluate(env).ConfigureAwait(false), condition.Position))
            {
                return await then.Execute(env).ConfigureAwait(false);
            }
            // Without an else branch, a false condition gives a normal completion.
            return otherwise == null ? Completion.Normal : await otherwise.Execute(env).ConfigureAwait(false);
        }

        public override void Check(CheckEnvironment env, List<WorkflowVariable> returns)
        {
            // Both branches are checked in the same environment, so a name defined in either one
            // stays defined after the if.
            Operations.RequireSimple(condition.Infer(env), "if", condition.Position);
            then.Check(env, returns);
            otherwise?.Check(env, returns);
        }

        /// <summary>
        /// otherwise may be null, so it then contributes an empty sequence.
        /// </summary>
        public override IEnumerable<string> Variables => condition.Variables.Concat(then.Variables).Concat(otherwise?.Variables ?? Enumerable.Empty<string>());
    }

    internal sealed class BlockStatement : Statement
    {
        public BlockStatement(IReadOnlyList<Statement> statements, int position) : base(position)
        {
            Statements = statements;
        }

        public IReadOnlyList<Statement> Statements { get; }

        public override async ValueTask<Completion> Execute(RunEnvironment env)
        {
            foreach (var statement in Statements)
            {
                var completion = await statement.Execute(env).ConfigureAwait(false);
                // The first returned completion ends the block. For example, in a block of a
                // return followed by an assignment, the assignment never runs.
                if (completion.Returned)
                {
                    return completion;
                }
            }
            return Completion.Normal;
        }

        public override void Check(CheckEnvironment env, List<WorkflowVariable> returns)
        {
            foreach (var statement in Statements)
            {
                statement.Check(env, returns);
            }
        }

        /// <summary>
        /// Names are concatenated in statement order and may repeat.
        /// </summary>
        public override IEnumerable<string> Variables => Statements.SelectMany(s => s.Variables);
    }
}
