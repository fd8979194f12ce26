/*
 * Tests that build workflows on an ObjectCanvas with Place and Arrow, then either compile and run
 * them or feed them to the Studio's analysis and check the problems it reports. The compile and
 * analysis entry points are internal, so they are found by type name in the assembly of
 * WorkflowCompilationResult and invoked by reflection. A compiled workflow runs through
 * MachineWorkflowExecution with the stub Session and Connector. Connector records the task id it
 * was called with, which shows which branch of the decision ran. The analysis tests use the canvas
 * items only, with no server or execution context.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Connector;
using ElbeRix.Flow.Connector.Designer;
using ElbeRix.Flow.Connector.UI;
using ElbeRix.Flow.Designer.Analysis;
using ElbeRix.Flow.Designer.Canvas;
using ElbeRix.Flow.Designer.Canvas.Items;
using ElbeRix.Flow.Designer.Canvas.Swimlanes;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Compilation;
using ElbeRix.Flow.Designer.Data;
using ElbeRix.Flow.Designer.Rules;
using ElbeRix.Flow.Designer.StepConfiguration;
using ElbeRix.Flow.Designer.StepConfiguration.User;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Designer.WorkflowConfiguration;
using ElbeRix.Flow.Engine;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Model.Machine;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.Data.SQLite.Platform;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;
using Xunit;
using ExecutionContext = ElbeRix.Flow.Engine.Context.ExecutionContext;

namespace ElbeRix.Tests.Studio
{
    /// <summary>
    /// A workflow designed on the Studio's canvas, compiled by its own compiler (internal, reached by reflection) and run by the engine;
    /// and the analysis rules the Studio reports in its error list.
    /// </summary>
    public class CompilerTests
    {
        /// <summary>
        /// Minimal session for ExecutionContext: user "tester" with no roles, language "en" and UTC
        /// as the local zone, with every other service null.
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

        /// <summary>The test connector: returns res = x * 10 for the connector "Test", fails for any other.</summary>
        private sealed class Connector : IConnectorTaskExecutor
        {
            /// <summary>
            /// Stays null until ExecuteAsync succeeds for connector "Test", so a null after a run
            /// means the machine step was not reached.
            /// </summary>
            public string TaskId;
            public async Task<IEnumerable<NamedTrinket>> ExecuteAsync(IExecutionContext runtimeContext, Guid workflowIdentity, Guid workflowVersion, string connectorTaskId,
                string connectorName, string designerLabel, ITrinketSpace arguments, CancellationToken cancellationToken)
            {
                // Any other connector name throws before TaskId is set.
                if (connectorName != "Test")
                {
                    throw new InvalidOperationException("Connector down");
                }
                TaskId = connectorTaskId;
                // Reads the step's argument x and converts it to a number; for x = 10 the result
                // is res = 100.
                var x = (await arguments.Read("x")).ConvertToNumericTrinket().Value.Value;
                return new[] { new NamedTrinket("res", NumericTrinket.Create(x * 10)) };
            }
        }

        /// <summary>A server with no connector instances and no custom properties.</summary>
        private sealed class NoConnectors : IConnectorProvider
        {
            /// <summary>
            /// Every list is empty and every lookup returns null or a completed task, except
            /// GetConnectorByInstanceName, which throws KeyNotFoundException.
            /// </summary>
            public IEnumerable<SharedDesignerConnector> Configurations => Enumerable.Empty<SharedDesignerConnector>();
            public IEnumerable<SharedDesignerConnector> ApplicationPackageConnectorConfigurations => Enumerable.Empty<SharedDesignerConnector>();
            public IEnumerable<string> InstanceNames => Enumerable.Empty<string>();
            public IEnumerable<SharedCustomProperty> CustomProperties => Enumerable.Empty<SharedCustomProperty>();
            public Guid? TempRevisionId => null;
            public void ReloadConnectors(bool reloadConfigurations, bool reloadCustomProperties) { }
            public Task GetMissingConnectorsAsync() => Task.CompletedTask;
            public Task<SharedConnectorConfiguration> GetConfiguration(string systemIdentifier) => Task.FromResult<SharedConnectorConfiguration>(null);
            public IFlowConnector GetConnectorByInstanceName(string instanceName) => throw new KeyNotFoundException(instanceName);
            public IFlowConnector GetConnectorByInstanceNameOrNull(string instanceName) => null;
            public IFlowConnector GetConnectorByIdOrNull(Guid connectorId) => null;
            public IFlowConnectorUI GetConnectorUIByInstanceNameOrNull(string instanceName) => null;
            public IFlowConnectorUI GetConnectorUIByIdOrNull(Guid connectorId) => null;
            public string GetConnectorSpeciesByInstanceName(string instanceName) => null;
            public string GetConnectorSpeciesById(Guid connectorId) => null;
        }

        /// <summary>
        /// Fixes every item at y = 100, so only x sets the position. The configuration goes in Tag,
        /// where the compiler and analysis read it. The item is returned so callers can link it
        /// with Arrow.
        /// </summary>
        internal static T Place<T>(ObjectCanvas c, T item, float x, object configuration) where T : ImageItem
        {
            item.Center = new PointF(x, 100);
            item.Tag = configuration;
            c.Add(item, false);
            return item;
        }

        /// <summary>
        /// SinkItem is the arrow's source and TargetItem its destination, drawn between the two
        /// centers. The tag carries the flow rules of a decision branch; a null tag leaves the
        /// branch without a rule.
        /// </summary>
        internal static void Arrow(ObjectCanvas c, ImageItem from, ImageItem to, object tag = null)
        {
            var a = new SequenceArrow { SinkItem = from, TargetItem = to, Tag = tag };
            a.Points.Add(from.Center);
            a.Points.Add(to.Center);
            c.Add(a, false);
        }

        /// <summary>
        /// The script's return value is stored in the variable named by target.
        /// </summary>
        internal static ScriptTaskConfiguration Script(string script, string target) => new ScriptTaskConfiguration { Script = script, TargetVariableName = target };

        /// <summary>start(x) -> script x = x + 1 -> decision: x > 5 ? connector step (res) : script res = "small" -> end(x, res).</summary>
        [Fact]
        public async Task DesignedWorkflowCompilesWithTheStudioCompilerAndRunsToItsOutput()
        {
            // A canvas without swimlanes compiles to one lane in the canvas mode: a machine workflow's, as the Studio's editor sets it.
            using (var c = new ObjectCanvas { DefaultSwimlaneMode = SwimlaneMode.Machine })
            {
                // The start step declares x as the workflow's only start parameter.
                var start = Place(c, new InitialStepItem(), 50, new InitialStepConfiguration { StartParameters = new SerializableWorkflowVariableCollection(new WorkflowVariableCollection("x")) });
                var script = Place(c, new ScriptTaskItem(), 150, Script("return x + 1;", "x"));
                // The decision has no configuration of its own; its choice comes from the rules on
                // its outgoing arrows.
                var decision = Place(c, new DecisionTaskItem(), 250, null);
                var machine = new MachineTaskItem();
                // The connector name "Test" in the command element is the one the stub Connector
                // accepts.
                var config = new MachineStepConfiguration { TargetVariableName = "res", CommandElement = new XElement("task", new XAttribute("connector", "Test")) };
                // The Studio's analysis fills the parameter templates from the connector's task before a compile; set here as it would.
                typeof(MachineStepConfiguration).GetProperty("CachedParameterTemplates", BindingFlags.Instance | BindingFlags.NonPublic)
                    .SetValue(config, new List<TaskParameterTemplate> { new TaskParameterTemplate("x", "{x}") });
                Place(c, machine, 350, config);
                var small = Place(c, new ScriptTaskItem(), 350, Script("return \"small\";", "res"));
                var end = Place(c, new TerminateTaskItem(), 450, new TerminateConfiguration());
                Arrow(c, start, script);
                Arrow(c, script, decision);
                // Only the arrow to the machine step has a rule, so with x > 5 false the run goes
                // on to the "small" script.
                Arrow(c, decision, machine, new FlowRuleCollection { Rules = { new ScriptExpressionRule { Expression = "x > 5" } } });
                Arrow(c, decision, small);
                Arrow(c, machine, end);
                Arrow(c, small, end);

                // Picks the public static overload with nine parameters, the one this call's
                // argument list matches.
                var compile = typeof(WorkflowCompilationResult).Assembly.GetType("ElbeRix.Flow.Designer.Compilation.WorkflowCompiler")
                    .GetMethods(BindingFlags.Static | BindingFlags.Public).Single(m => m.Name == "CompileForRuntime" && m.GetParameters().Length == 9);
                var version = Guid.NewGuid();
                // The null provider means no included workflows. "x" and "res" are the output
                // variable names, which become the fields of the run's output record.
                var result = (WorkflowCompilationResult)compile.Invoke(null, new object[] { Guid.NewGuid(), version, Guid.Empty, Guid.Empty, start, null,
                    Enumerable.Empty<PublicVariableDefinition>(), new[] { "x", "res" }, string.Empty });
                var workflow = result.Workflow;
                // Exactly one connector task is compiled; its key is checked later against the id
                // the connector receives.
                Assert.Single(result.ConnectorTasks.ConnectorTasks);
                Assert.Single(workflow.AllSteps.OfType<MachineStep>());
                Assert.Single(workflow.AllSteps.OfType<DecisionStep>());

                // Uses a new Connector on each run, so its TaskId reflects only that run. The
                // connector goes into the ExecutionContext as the task executor, and x is the
                // start input.
                async Task<(RecordTrinket Output, Connector Connector)> Run(int x)
                {
                    var connector = new Connector();
                    var context = new ExecutionContext(Guid.NewGuid(), null, new Session(), null, connector, null, null, null, null, null, null, null, null, null,
                        WorkflowClientTypes.ServerBackground, false, false, false, Guid.Empty, null, null, null, false, false, null);
                    var execution = await MachineWorkflowExecution.Create(workflow, context, new NoNeighborHood(), new TrinketDictionary("x", NumericTrinket.Create(x)));
                    return ((await execution.RunAsync(null, CancellationToken.None, null)).RecordTrinket, connector);
                }

                // Trace: x = 9, the script makes 10, 10 > 5 leads to the connector, and res = 10 *
                // 10 = 100.
                var big = await Run(9);
                Assert.Equal("10", big.Output["x"].ToString());
                Assert.Equal("100", big.Output["res"].ToString());
                // The connector is called with the same task id the compiler assigned.
                Assert.Equal(result.ConnectorTasks.ConnectorTasks.Keys.Single(), big.Connector.TaskId);
                // Trace: x = 2, the script makes 3, 3 > 5 fails, and the script sets res = "small"
                // without calling the connector.
                var little = await Run(2);
                Assert.Equal("3", little.Output["x"].ToString());
                Assert.Equal("small", little.Output["res"].ToString());
                Assert.Null(little.Connector.TaskId);
            }
        }

        [Fact]
        public async Task AnalysisRulesReportUnknownVariablesAndInvalidTargetsAsBlockers()
        {
            using (var c = new ObjectCanvas())
            {
                // "1 bad" is the script's target, kept for the name check at the end of this test.
                var script = Place(c, new ScriptTaskItem(), 100, Script("return x + 1;", "1 bad"));
                var space = new WorkflowVariableCollection("x");

                // "unknown" is not in the variable space, so the expression yields one blocker
                // that points back to the script item.
                var unknown = await new VariableReference(script, "Exits").AnalyzeTextExpressionUsage("unknown > 1", space).ToListAsync();
                Assert.True(Assert.Single(unknown).IsBlocker);
                Assert.Same(script, unknown[0].ImageItemOrNull);
                // The same check finds nothing when the expression uses only x, which the space
                // defines.
                Assert.Empty(await new VariableReference(script, "Exits").AnalyzeTextExpressionUsage("x > 1", space).ToListAsync());

                // y is unknown, so the rule inside the collection is analysed like a plain
                // expression and gives a blocker.
                var rules = new FlowRuleCollection { Rules = { new ScriptExpressionRule { Expression = "y > 5" } } };
                Assert.Contains(await new VariableReference(script, "Exits").AnalyzeFlowRuleCollectionUsage(rules, space).ToListAsync(), p => p.IsBlocker);

                // The configuration's own check reports its target "1 bad" as an invalid variable
                // name.
                var target = await ((ScriptTaskConfiguration)script.Tag).FindProblemsAsync(script, space, null, new Dictionary<Guid, VersionDependencyAnalysisContext>()).ToListAsync();
                Assert.Contains(target, p => p.IsBlocker && p.Text == "Variable name is not valid");
            }
        }

        [Fact]
        public async Task AnIncludedWorkflowDroppedWithoutMappingsIsAnalysedAndCompiles()
        {
            using (var inner = new ObjectCanvas { DefaultSwimlaneMode = SwimlaneMode.Machine })
            using (var c = new ObjectCanvas { DefaultSwimlaneMode = SwimlaneMode.Machine })
            {
                var innerStart = Place(inner, new InitialStepItem(), 50, new InitialStepConfiguration());
                Arrow(inner, innerStart, Place(inner, new TerminateTaskItem(), 150, new TerminateConfiguration()));
                var version = Guid.NewGuid();
                // Created with its non-public constructor. AddWorkflowItems registers the inner
                // canvas under this version, so the compiler can resolve the included workflow by
                // that version.
                var provider = Activator.CreateInstance(typeof(WorkflowCompilationResult).Assembly.GetType("ElbeRix.Flow.Designer.Compilation.WorkflowItemsProvider"), true);
                provider.GetType().GetMethod("AddWorkflowItems").Invoke(provider, new object[] { version, new List<Swimlane>(), new List<CanvasItem> { innerStart }, new List<SuitcaseItem>() });
                // As a fragment dragged from the server tree makes it: a version and no variable mappings.
                var start = Place(c, new InitialStepItem(), 50, new InitialStepConfiguration());
                var include = Place(c, new IncludedWorkflowItem(), 150, new DependentVersionConfiguration { VersionIdentifier = version });
                Arrow(c, start, include);

                // The included step has no outgoing arrow yet, so analysis reports exactly this
                // one problem.
                var problems = await ((DependentVersionConfiguration)include.Tag).FindProblemsAsync(include, new WorkflowVariableCollection("x"), null, new Dictionary<Guid, VersionDependencyAnalysisContext>()).ToListAsync();
                Assert.Equal("Included workflow step must be followed by End step or other step type.", Assert.Single(problems).Text);
                // An end step after the included one makes the canvas compilable.
                Arrow(c, include, Place(c, new TerminateTaskItem(), 250, new TerminateConfiguration()));
                var compile = typeof(WorkflowCompilationResult).Assembly.GetType("ElbeRix.Flow.Designer.Compilation.WorkflowCompiler")
                    .GetMethods(BindingFlags.Static | BindingFlags.Public).Single(m => m.Name == "CompileForRuntime" && m.GetParameters().Length == 9);
                var result = (WorkflowCompilationResult)compile.Invoke(null, new object[] { Guid.NewGuid(), Guid.NewGuid(), Guid.Empty, Guid.Empty, start, provider,
                    Enumerable.Empty<PublicVariableDefinition>(), new string[0], string.Empty });
                // The included workflow compiles to a single PushStep, which keeps the empty start
                // variable mappings.
                Assert.Empty(Assert.Single(result.Workflow.AllSteps.OfType<PushStep>()).StartVariableMappings);
            }
        }

        /// <summary>A sub-task just added to a user step (no post-blurbs yet) whose "new" text names a variable of the step.</summary>
        [Fact]
        public async Task AnalysisOfANewItemCreationSubTaskFindsTheStepsVariables()
        {
            // Target "items" and a NewText whose function returns "New {x}" for the one language
            // "en".
            var subTask = new ItemCreationSubTask { Target = "items", NewText = new DesignerLocalizedString(new[] { "en" }, _ => "New {x}") };
            // x is defined in the given space, so the {x} placeholder raises no problem.
            Assert.Empty(await subTask.FindProblemsAsync(new WorkflowVariableCollection("x"), null).ToListAsync());
        }

        /// <summary>The Studio's error list: WorkflowAnalysis.MakeAnalysis(...).FindProblemsAsync() (internal, reached by reflection).</summary>
        [Fact]
        public async Task StudioAnalysisBlocksAnArrowThatLeadsNowhere()
        {
            using (var c = new ObjectCanvas())
            {
                var start = Place(c, new InitialStepItem(), 50, new InitialStepConfiguration { StartParameters = new SerializableWorkflowVariableCollection(new WorkflowVariableCollection("x")) });
                var decision = Place(c, new DecisionTaskItem(), 150, null);
                var a = Place(c, new ScriptTaskItem(), 250, Script("return x + 1;", "y"));
                var b = Place(c, new ScriptTaskItem(), 250, Script("return x - 1;", "y"));
                var end = Place(c, new TerminateTaskItem(), 350, new TerminateConfiguration());
                Arrow(c, start, decision);
                Arrow(c, decision, a, new FlowRuleCollection { Rules = { new ScriptExpressionRule { Expression = "x > 5" } } });
                Arrow(c, decision, b);
                Arrow(c, a, end);
                Arrow(c, b, end);
                // Has a source (b) but no TargetItem, so it leads nowhere.
                var loose = new SequenceArrow { SinkItem = b };
                loose.Points.Add(b.Center);
                loose.Points.Add(new PointF(300, 300));
                c.Add(loose, false);
                // The label "Lower" is the name the analysis uses for b in its message.
                c.CreateTextLabel(b, "Lower");

                var type = typeof(WorkflowCompilationResult).Assembly.GetType("ElbeRix.Flow.Designer.Analysis.WorkflowAnalysis");
                var make = type.GetMethods(BindingFlags.Static | BindingFlags.Public).Single(m => m.Name == "MakeAnalysis" && m.GetParameters().Length == 9);
                // Passes the start item, a server without connectors, the canvas swimlanes, and a
                // header whose output variable is y. Both a and b assign y.
                var pending = make.Invoke(null, new object[] { start, new NoConnectors(), ServerObjectType.Workflow, Enumerable.Empty<PublicVariableDefinition>(), null,
                    c.SwimlaneContainer.Swimlanes, new WorkflowHeader { VersionId = Guid.NewGuid(), OutputVariableNames = new List<string> { "y" } },
                    new Dictionary<Guid, VersionDependencyAnalysisContext>(), false });
                // The awaitable that MakeAnalysis returns is turned into a Task by its AsTask
                // method, then its Result is read by reflection.
                var task = (Task)pending.GetType().GetMethod("AsTask").Invoke(pending, null);
                await task;
                var analysis = task.GetType().GetProperty("Result").GetValue(task);
                var problems = await ((IAsyncEnumerable<WorkflowProblem>)type.GetMethod("FindProblemsAsync").Invoke(analysis, null)).ToListAsync();
                // Other problems may be reported, but the loose arrow must be the only blocker.
                var blocker = Assert.Single(problems, p => p.IsBlocker);
                Assert.Equal("An arrow from step 'Lower' leads nowhere.", blocker.Text);
                Assert.Same(b, blocker.ImageItemOrNull);
            }
        }
    }
}
