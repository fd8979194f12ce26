/*
 * Builds small workflows in code with FluidWorkflowBuilder and runs them on the engine. A machine
 * run carries x from the entry through a script and a decision, then either a connector task or an
 * assignment, to the end. A user run stops at a user step until its input and exit are set. A
 * failing connector task or assertion surfaces as MachineWorkflowFailureException. Every run gets
 * a new ExecutionContext whose session and connector executor are the nested test classes, with
 * all other services left null. The last test checks which variable names script and checkpoint
 * steps report as read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Model.Machine;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Rule;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.Data.SQLite.Platform;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;
using Xunit;
using ExecutionContext = ElbeRix.Flow.Engine.Context.ExecutionContext;

namespace ElbeRix.Tests.Engine
{
    /// <summary>
    /// The engine's runtime on workflows made with its model:
    /// a machine run through script, decision and connector step, a user step that stops and resumes, failures.
    /// </summary>
    public class RuntimeTests
    {
        /// <summary>
        /// A minimal session: English, UTC, the user tester with no roles, and null for the
        /// formatter, writer, type resolver, workflow supplier and SQLite platform.
        /// </summary>
        private sealed class Session : ISessionContext
        {
            public Formatter Formatter => null;
            public Writer Writer => null;
            public IUnpackingTypeResolver TypeResolver => null;
            public string LanguageCode => "en";
            public UserIdentity UserIdentity { get; } = new UserIdentity("tester");
            public IEnumerable<string> UserRoles => Enumerable.Empty<string>();
            public IWorkflowSupplier WorkflowSupplier => null;
            public TimeZoneInfo LocalTimeZone => TimeZoneInfo.Utc;
            public ISQLitePlatform SQLitePlatform => null;
        }

        /// <summary>The test connector: task "task1" returns res = x * 10, any other task fails.</summary>
        private sealed class Connector : IConnectorTaskExecutor
        {
            public async Task<IEnumerable<NamedTrinket>> ExecuteAsync(IExecutionContext runtimeContext, Guid workflowIdentity, Guid workflowVersion, string connectorTaskId,
                string connectorName, string designerLabel, ITrinketSpace arguments, CancellationToken cancellationToken)
            {
                // Any task id other than task1 throws. The failure test relies on this to get a
                // connector failure carrying this message.
                if (connectorTaskId != "task1")
                {
                    throw new InvalidOperationException("Connector down");
                }
                // Reads x as a number, so for x = 10 the result is res = 100.
                var x = (await arguments.Read("x")).ConvertToNumericTrinket().Value.Value;
                return new[] { new NamedTrinket("res", NumericTrinket.Create(x * 10)) };
            }
        }

        /// <summary>
        /// Records the last step entered and the result passed to OnFinished. Result stays null
        /// until the run finishes, and the other callbacks do nothing.
        /// </summary>
        private sealed class Listener : IUserWorkflowExecutionListener
        {
            public WorkflowStepInstance Entered;
            public RecordTrinket Result;
            public void OnBacktrack(IEnumerable<WorkflowStepInstance> stepInstances) { }
            public void OnEnteredStep(WorkflowStepInstance stepInstance, ITrinketSpace trinketSpace) => Entered = stepInstance;
            public void OnExitedStep(WorkflowStepInstance stepInstance) { }
            public Task OnFinished(RecordTrinket resultOrNull, LinkedWorkflowTransition nextWorkflowOrNull, HandoverStepInstance handoverIdentity)
            {
                Result = resultOrNull;
                return Task.CompletedTask;
            }
            public Task OnSpawned(DeliverableWorkflowExecution execution, bool alreadyStarted) => Task.CompletedTask;
        }

        /// <summary>
        /// The test Connector is passed as the connector executor. The client type is server
        /// background, the remaining flags are false, and the ids are Guid.Empty.
        /// </summary>
        private static ExecutionContext Context() => new ExecutionContext(Guid.NewGuid(), null, new Session(), null, new Connector(), null, null, null, null, null, null, null, null, null,
            WorkflowClientTypes.ServerBackground, false, false, false, Guid.Empty, null, null, null, false, false, null);

        /// <summary>
        /// One online lane, with a new random identity and version on every call.
        /// </summary>
        private static Workflow NewWorkflow() => Workflow.Create(Guid.NewGuid(), Guid.NewGuid(), new[] { new Lane(LaneMode.Online) });

        /// <summary>
        /// Creates a machine execution with x bound to the given number, runs it to its end, and
        /// returns the end step's record. A workflow failure reaches the caller as an exception
        /// from this call, as the failure test expects.
        /// </summary>
        private static async Task<RecordTrinket> Run(Workflow workflow, int x) =>
            (await (await MachineWorkflowExecution.Create(workflow, Context(), new NoNeighborHood(), new TrinketDictionary("x", NumericTrinket.Create(x))).ConfigureAwait(false))
                .RunAsync(null, CancellationToken.None, null).ConfigureAwait(false)).RecordTrinket;

        /// <summary>entry(x) -> script x = x + 1 -> decision: x > 5 ? connector task1 (res = x * 10) : res = "small" -> end(x, res).</summary>
        private static Workflow MachineWorkflow(string taskId = "task1")
        {
            var wf = NewWorkflow();
            var entry = new UserEntryPoint(wf, new string[0], new WorkflowVariableCollection("x"), false);
            // The script's return value is written back into x, so x becomes x + 1 before the
            // decision.
            var script = FluidWorkflowBuilder.Connect(entry, new ScriptStep(wf, "return x + 1;", "x", FlowScriptContext.LatestVersion, Enumerable.Empty<DataNode>()));
            var decision = FluidWorkflowBuilder.Connect(script, new DecisionStep(wf, Enumerable.Empty<DataNode>()));
            var end = new EndStep(wf, new[] { "x", "res" }, Guid.Empty, Guid.Empty, null);
            // The rule x > 5 leads to the connector step. Its template passes {x} as the task
            // parameter x, and the task's result is stored in res. DesignerLabel Call is what a
            // failure of this step reports as its step label.
            var machine = FluidWorkflowBuilder.ConnectWithRules(decision, new RuleSet("x > 5"),
                new MachineStep(wf, taskId, "Test", LocalizedTemplateString.Empty, new[] { new TaskParameterTemplate("x", "{x}") }, true, "res", null, Enumerable.Empty<DataNode>())
                    { DesignerLabel = "Call" });
            FluidWorkflowBuilder.Connect(machine, end);
            // The decision's fallback assigns the text small to res, and that branch joins the
            // same end step.
            FluidWorkflowBuilder.Connect(FluidWorkflowBuilder.ConnectFallback(decision, new AssignmentStep(wf, new Assignment("res", new TemplateString("small")))), end);
            // The entry is registered on the workflow only after the whole graph is wired.
            wf.AddEntryPoint(entry);
            return wf;
        }

        [Fact]
        public async Task MachineRunGoesThroughScriptDecisionAndConnectorToItsOutput()
        {
            // 9 becomes 10 in the script. Since 10 > 5, task1 runs and sets res = 10 * 10 = 100.
            var big = await Run(MachineWorkflow(), 9);
            Assert.Equal("10", big["x"].ToString());
            Assert.Equal("100", big["res"].ToString());

            // 2 becomes 3. Since 3 is not greater than 5, the fallback assigns small.
            var small = await Run(MachineWorkflow(), 2);
            Assert.Equal("3", small["x"].ToString());
            Assert.Equal("small", small["res"].ToString());
        }

        [Fact]
        public async Task UserStepStopsTheRunAndResumesWithTheInput()
        {
            var wf = NewWorkflow();
            var entry = new UserEntryPoint(wf);
            // The user step holds one text input named name, and its output is not acceptable
            // until that input has a value.
            var user = FluidWorkflowBuilder.Connect(entry, new UserStep(wf, Enumerable.Empty<DataNode>(), false, false, 0, null, false, null,
                new TextInputItemTemplate("name", false, false, false, false, true, false, LocalizedTemplateString.Empty, LocalizedTemplateString.Empty, InputKeyboardType.Default,
                    ReloadMergeStrategy.DiscardChanges)));
            // Builds greeting from name once the user step has been left. The extra arguments give
            // the connection an empty label and two flags.
            var greet = FluidWorkflowBuilder.Connect(user, new AssignmentStep(wf, new Assignment("greeting", new TemplateString("Hello {name}"))), LocalizedTemplateString.Empty, null, true, false);
            FluidWorkflowBuilder.Connect(greet, new EndStep(wf, new[] { "greeting" }, Guid.Empty, Guid.Empty, null));
            wf.AddEntryPoint(entry);

            var execution = await UserWorkflowExecution.Create(entry, Context(), Guid.NewGuid(), null);
            var listener = new Listener();
            // The first MoveForward runs until the user step and returns without a failure. The
            // listener has seen the step but has no result yet.
            Assert.False((await execution.MoveForward(listener, null)).IsFailure);
            var step = Assert.IsType<UserStepInstance>(listener.Entered);
            Assert.Null(listener.Result);
            Assert.False(step.IsOutputAcceptable);

            ((TextInputItem)step.Items[0]).Value = " Ann ";
            // With the padded value set, the output becomes acceptable. The greeting later shows
            // the value without its spaces.
            Assert.True(step.IsOutputAcceptable);
            // An exit must be selected before moving on. The second MoveForward then runs through
            // the assignment to the end, and OnFinished delivers the greeting.
            step.SelectExit(step.Exits[0]);
            Assert.False((await execution.MoveForward(listener, null)).IsFailure);
            Assert.Equal("Hello Ann", listener.Result["greeting"].ToString());
        }

        [Fact]
        public async Task AFailingConnectorOrAssertionEndsTheRunWithItsFailure()
        {
            // The task id broken makes Connector throw. The failure carries the exception message
            // as its display text and the machine step's DesignerLabel as its step label.
            var connector = await Assert.ThrowsAsync<MachineWorkflowFailureException>(() => Run(MachineWorkflow("broken"), 9));
            var failure = Assert.IsType<WorkflowConnectorFailure>(connector.Failure);
            Assert.Equal("Connector down", failure.DisplayText);
            Assert.Equal("Call", failure.StepLabel);

            var wf = NewWorkflow();
            // AddEntryPoint returns the entry it was given, so it can be connected on the next
            // line.
            var entry = wf.AddEntryPoint(new UserEntryPoint(wf));
            // The failure text is a template resolved against the run's variables, so for x = -2
            // it reads "x is -2, must be positive".
            var message = new LocalizedTemplateString(new Dictionary<string, TemplateString> { { "en", new TemplateString("x is {x}, must be positive") } });
            var check = FluidWorkflowBuilder.Connect(entry, new AssertionStep(message, new RuleSet("x > 0"), wf, Enumerable.Empty<DataNode>()) { DesignerLabel = "Check" });
            FluidWorkflowBuilder.Connect(check, new EndStep(wf, new[] { "x" }, Guid.Empty, Guid.Empty, null));

            // x = 5 satisfies x > 0 and goes straight on to the end.
            Assert.Equal("5", (await Run(wf, 5))["x"].ToString());
            var assertion = await Assert.ThrowsAsync<MachineWorkflowFailureException>(() => Run(wf, -2));
            var failed = Assert.IsType<WorkflowAssertionFailure>(assertion.Failure);
            Assert.Equal("x is -2, must be positive", failed.DisplayText);
            Assert.Equal("Check", failed.StepLabel);
        }

        /// <summary>The variables the Studio's debugger copies for a step: those every statement of its script, or each language of its checkpoint's texts, reads.</summary>
        [Fact]
        public void ScriptAndCheckpointStepsNameTheVariablesTheyRead()
        {
            var wf = NewWorkflow();
            // Names are listed in the order they are first read: a, b, t, c, d. t is listed even
            // though let declares it, because return t reads it. d.e is reported as d, and _, the
            // variable only written to, is left out.
            var script = new ScriptStep(wf, "let t = a + 1; if (b) { return t; } else { log(c); } return d.e;", "_", FlowScriptContext.LatestVersion, Enumerable.Empty<DataNode>());
            Assert.Equal(new[] { "a", "b", "t", "c", "d" }, script.GetNamesOfUsedVariables());

            var title = new LocalizedTemplateString(new Dictionary<string, TemplateString> { { "en", new TemplateString("Order {order.id}") } });
            var text = new LocalizedTemplateString(new Dictionary<string, TemplateString> { { "en", new TemplateString("{count} items") }, { "de", new TemplateString("{count} Stück für {name}") } });
            // Names are collected from the title and from every language of the text, each name
            // once. order comes from the title, count from both texts, and name only from the de
            // text.
            Assert.Equal(new[] { "order", "count", "name" }, new CheckpointStep(wf, title, text, Enumerable.Empty<DataNode>()).GetNamesOfUsedVariables());
        }
    }
}
