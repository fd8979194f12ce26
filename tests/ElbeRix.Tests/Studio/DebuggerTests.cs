using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using ElbeRix.Flow.Client.Admin;
using ElbeRix.Flow.Designer.Canvas;
using ElbeRix.Flow.Designer.Canvas.Items;
using ElbeRix.Flow.Designer.Canvas.Swimlanes;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Compilation;
using ElbeRix.Flow.Designer.DebugClient;
using ElbeRix.Flow.Designer.DebugClient.TrinketHandler;
using ElbeRix.Flow.Designer.DebugClient.UI.Controls;
using ElbeRix.Flow.Designer.Debugging;
using ElbeRix.Flow.Designer.Dockables;
using ElbeRix.Flow.Designer.Services.Breakpoints;
using ElbeRix.Flow.Designer.StepConfiguration;
using ElbeRix.Flow.Designer.StepConfiguration.User;
using ElbeRix.Flow.Designer.WorkflowConfiguration;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.Step;
using Elberix.Flow.Studio.Common;
using ElbeRix.Tests.Server;
using Xunit;
using static ElbeRix.Tests.Studio.CompilerTests;

namespace ElbeRix.Tests.Studio
{
    /// <summary>
    /// The Studio's debugger (ElbeRix.Flow.Designer.DebugClient) as its DebugSession drives it: a workflow compiled for
    /// debugging runs in DebugContextCreator's contexts on the admin session of the running server, stops at its user
    /// step, takes the input of the tester control and ends.
    /// </summary>
    [Collection("Server")]
    public class DebuggerTests : IDisposable
    {
        private readonly ServerFixture server;

        public DebuggerTests(ServerFixture server)
        {
            this.server = server;
            // A control made on the test's thread would make its awaits wait for a message loop that never runs.
            WindowsFormsSynchronizationContext.AutoInstall = false;
        }

        public void Dispose() => WindowsFormsSynchronizationContext.AutoInstall = true;

        /// <summary>Follows the run as DebugExecutionListener does; <see cref="Entered"/> may hold the run (a breakpoint).</summary>
        private sealed class Listener : IUserWorkflowExecutionListener
        {
            public Action<WorkflowStepInstance, ITrinketSpace> Entered = (i, t) => { };
            public RecordTrinket Output;
            public void OnBacktrack(IEnumerable<WorkflowStepInstance> stepInstances) { }
            public void OnEnteredStep(WorkflowStepInstance stepInstance, ITrinketSpace trinketSpace) => Entered(stepInstance, trinketSpace);
            public void OnExitedStep(WorkflowStepInstance stepInstance) { }
            public Task OnFinished(RecordTrinket resultOrNull, LinkedWorkflowTransition nextWorkflowOrNull, HandoverStepInstance handoverIdentity)
            {
                Output = resultOrNull;
                return Task.CompletedTask;
            }
            public Task OnSpawned(DeliverableWorkflowExecution execution, bool alreadyStarted) => Task.CompletedTask;
        }

        /// <summary>start -> script x = 41 -> user step (text input "name") -> script res = name &amp; (x + 1) -> end(res), compiled as CompileForDebug does.</summary>
        private static (WorkflowCompilationResult Result, ScriptTaskItem First) Compile(ObjectCanvas c)
        {
            var start = Place(c, new InitialStepItem(), 50, new InitialStepConfiguration());
            var first = Place(c, new ScriptTaskItem(), 150, Script("return 41;", "x"));
            var user = Place(c, new UserTaskItem(), 250, new UserInstructionCollection { Instructions = new InstructionBase[] { new TextInputInstruction { Target = "name" } } });
            var second = Place(c, new ScriptTaskItem(), 350, Script("return name & (x + 1);", "res"));
            var end = Place(c, new TerminateTaskItem(), 450, new TerminateConfiguration());
            Arrow(c, start, first);
            Arrow(c, first, user);
            Arrow(c, user, second);
            Arrow(c, second, end);
            return (CompileForDebug(start), first);
        }

        /// <summary>CompileForDebug takes the editor for the header; without one its inner compile (debugger: true) is called as it calls it.</summary>
        private static WorkflowCompilationResult CompileForDebug(InitialStepItem start)
        {
            var compile = typeof(WorkflowCompilationResult).Assembly.GetType("ElbeRix.Flow.Designer.Compilation.WorkflowCompiler")
                .GetMethods(BindingFlags.Static | BindingFlags.NonPublic).Single(m => m.Name == "CompileForRuntime" && m.GetParameters().Length == 10);
            var version = Guid.NewGuid();
            var workflow = Workflow.Create(Guid.NewGuid(), version, new[] { new Lane(LaneMode.Online) });
            return (WorkflowCompilationResult)compile.Invoke(null, new object[] { workflow, start, null, Enumerable.Empty<PublicVariableDefinition>(),
                false, null, string.Empty, new[] { "res" }, version, true });
        }

        private async Task<UserWorkflowExecution> StartDebugging(WorkflowCompilationResult compiled)
        {
            var admin = await server.StudioSignIn("debugger-tests");
            var entryPoint = compiled.Workflow.EntryPoints.OfType<UserEntryPoint>().First();
            return await UserWorkflowExecution.Create(entryPoint,
                new DebugContextCreator(admin.WorkflowAdminSession, "en", entryPoint.Workflow, compiled.ConnectorTasks, null, null, null),
                Guid.NewGuid(), new DebugWorkflowSupplier(entryPoint.Workflow), Guid.Empty);
        }

        private static IEnumerable<Control> All(Control control) => control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

        [Fact]
        public async Task DebugRunStopsAtTheUserStepTakesTheTestersInputAndEndsWithItsOutput()
        {
            using (var c = new ObjectCanvas { DefaultSwimlaneMode = SwimlaneMode.Online })
            {
                var compiled = Compile(c).Result;
                var execution = await StartDebugging(compiled);
                var listener = new Listener();
                UserStepInstance waiting = null;
                ITrinketSpace last = null;
                listener.Entered = (i, t) => { waiting = i as UserStepInstance; last = t; };

                Assert.False((await execution.MoveForward(listener, null)).IsFailure);
                Assert.NotNull(waiting);
                Assert.IsType<UserTaskItem>(compiled.GetReverseSourceMappingOrNull(waiting.Step));
                Assert.Null(listener.Output);
                Assert.Equal("41", (await last.Read("x")).ToString());

                // The tester: its way out is enabled once the text input holds a value; choosing it asks for the next move.
                using (var form = new Form())
                {
                    var tester = new UserStepTesterControl(new DebugExecutionHandlers()).Bind(waiting);
                    var done = false;
                    tester.Done += (s, e) => done = true;
                    form.Controls.Add(tester);
                    form.Show();
                    var exit = All(tester).OfType<Button>().Single();
                    Assert.False(exit.Enabled);
                    All(tester).OfType<TextBox>().Single().Text = "Ann";
                    Assert.True(exit.Enabled);
                    exit.PerformClick();
                    Assert.True(done);
                }

                Assert.False((await execution.MoveForward(listener, null)).IsFailure);
                Assert.Equal("Ann42", listener.Output["res"].ToString());

                // The variable view of the debugger panel at the end step.
                using (var view = new DebuggerControl(new DebugExecutionHandlers(), null, new HashSet<string>()))
                {
                    view.SetTrinkets(last, null);
                    Assert.Contains(All(view).OfType<TreeView>().Single().Nodes.Cast<TreeNode>(), n => n.Text == "res = Ann42");
                }
            }
        }

        /// <summary>The CSV copy of a text variable whose value holds a comma keeps the value in one quoted cell.</summary>
        [Fact]
        public async Task CsvOfATextWithACommaKeepsTheValueInOneCell()
        {
            var handler = DebugClientTrinketHandlerFactory.GetHandler(new NamedTrinket("name", StringTrinket.Create("Smith, John")), null, null, null);
            Assert.Equal("\"name\"" + Environment.NewLine + "\"Smith, John\"" + Environment.NewLine, await handler.GetValueAsCsv());
        }

        /// <summary>The test bench panel (FlowDebuggerDockable): removing the tab of its last run drops that run and closes the panel.</summary>
        [Fact]
        public void RemovingTheLastRunsTabClosesTheTestBench()
        {
            var bench = new FlowDebuggerDockable();
            var listener = (DebugExecutionListener)Activator.CreateInstance(typeof(DebugExecutionListener), BindingFlags.Instance | BindingFlags.NonPublic, null,
                new object[] { null, bench, new DebuggerControl(new DebugExecutionHandlers(), null, new HashSet<string>()), null, null, null, null, null, false, new DebugExecutionHandlers(), null, new HashSet<string>(), null }, null);
            bench.AddTab(listener);
            bench.RemoveTab(listener);
            Assert.Null(bench.GetDebugListenerOrNull());
            Assert.True(bench.IsDisposed);
        }

        /// <summary>A machine step of a test bench run goes to the server; when the server refuses it, the run ends with the server's message.</summary>
        [Fact]
        public async Task AMachineStepTheServerRefusesEndsTheRunWithTheServersMessage()
        {
            using (var c = new ObjectCanvas { DefaultSwimlaneMode = SwimlaneMode.Online })
            {
                var start = Place(c, new InitialStepItem(), 50, new InitialStepConfiguration());
                var machine = Place(c, new MachineTaskItem(), 150, new MachineStepConfiguration { TargetVariableName = "res", CommandElement = new System.Xml.Linq.XElement("task", new System.Xml.Linq.XAttribute("connector", "db")) });
                var end = Place(c, new TerminateTaskItem(), 250, new TerminateConfiguration());
                Arrow(c, start, machine);
                Arrow(c, machine, end);
                // The version was never saved: the task goes with the call, and the server looks for its connector "db", which it does not have.
                var execution = await StartDebugging(CompileForDebug(start));
                var run = execution.MoveForward(new Listener(), null);
                Assert.Same(run, await Task.WhenAny(run, Task.Delay(30000)));
                Assert.Contains("Unable to load db connector.", (await run).Failure.DisplayText);
            }
        }

        /// <summary>DebugExecutionListener's rule: entering a step whose canvas item has a breakpoint holds the run until the user goes on.</summary>
        [Fact]
        public async Task BreakpointHoldsTheRunBeforeItsStep()
        {
            using (var c = new ObjectCanvas { DefaultSwimlaneMode = SwimlaneMode.Online })
            {
                var (compiled, first) = Compile(c);
                c.SelectItem(first, false);
                BreakpointService.Instance.ToggleBreakpoint(c);
                try
                {
                    var execution = await StartDebugging(compiled);
                    var hit = new TaskCompletionSource<ITrinketSpace>();
                    var resume = new ManualResetEventSlim();
                    var listener = new Listener
                    {
                        Entered = (i, t) =>
                        {
                            var item = compiled.GetReverseSourceMappingOrNull(i.Step);
                            if (item != null && BreakpointService.Instance.ContainsBreakpoint(item))
                            {
                                hit.SetResult(t);
                                resume.Wait();
                            }
                        }
                    };

                    var run = Task.Run(() => execution.MoveForward(listener, null));
                    Assert.Same(hit.Task, await Task.WhenAny(hit.Task, Task.Delay(30000)));
                    var atBreak = await hit.Task;
                    await Task.Delay(200);
                    Assert.False(run.IsCompleted);
                    Assert.DoesNotContain(await atBreak.ToNamedTrinkets(), n => n.Name == "x");
                    resume.Set();
                    Assert.False((await run).IsFailure);
                    Assert.IsType<UserStepInstance>(execution.State.LastStepInstance);
                }
                finally
                {
                    BreakpointService.Instance.DeleteAllBreakpoints(c);
                }
            }
        }
    }
}
