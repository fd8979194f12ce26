/*
 * Compiles a designer canvas of connected items into an engine workflow graph in one of three
 * modes: analysis, where every item becomes a placeholder AnalysisStep, debug, or runtime. Each
 * public entry point builds a Workflow whose lanes come from the canvas swimlanes, wraps it in a
 * WorkflowCompilationResult, and calls CompileSequenceGraph. That method walks outbound arrows
 * depth-first, converts each item once per history dictionary, and wires each compiled step to the
 * steps of its targets. Along the way it tracks split/join nesting, inserts handover and pickup
 * steps where an arrow changes swimlane, and turns data sources into seed workflows, chained steps
 * or data nodes. Included workflows and subworkflows are compiled by the same methods, and their
 * results are merged into the caller's result. In analysis mode, included workflows are cached by
 * version and the cache is shared along the whole recursion.
 */
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Designer.Analysis;
using ElbeRix.Flow.Designer.Canvas;
using ElbeRix.Flow.Designer.Canvas.CanvasProviders;
using ElbeRix.Flow.Designer.Canvas.Items;
using ElbeRix.Flow.Designer.Canvas.Swimlanes;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Compilation;
using ElbeRix.Flow.Designer.Controls.WorkflowModel;
using ElbeRix.Flow.Designer.Extensions;
using ElbeRix.Flow.Designer.Rules;
using ElbeRix.Flow.Designer.StepConfiguration;
using ElbeRix.Flow.Designer.StepConfiguration.User;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Designer.WorkflowConfiguration;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Rule;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework;
using ElbeRix.Framework.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Designer.Compilation
{
    /// <summary>
    /// Holds no state of its own: each compilation passes its result object, its history dictionary
    /// and its included-workflow cache down through every recursive call.
    /// </summary>
    internal static class WorkflowCompiler
    {
        /// <summary>
        /// Lets an included workflow plug into the surrounding graph: incoming arrows go to
        /// Subgraph.First, and each step in EndSteps is wired to the outbound targets in place of a
        /// single Subgraph.Last.
        /// </summary>
        private class IncludedWorkflowSubgraph
        {
            /// <summary>
            /// Entry of the included graph: its first entry point in analysis mode, or its PushStep
            /// at runtime.
            /// </summary>
            public Subgraph Subgraph { get; set; }

            /// <summary>
            /// Exit steps of the included graph: AnalysisEndSteps in analysis mode, or the PopSteps
            /// whose output record this inclusion set at runtime.
            /// </summary>
            public IEnumerable<WorkflowStep> EndSteps { get; set; }
        }


        /// <summary>
        /// Analysis entry for a top-level workflow: it is not compiled as an included workflow and
        /// starts with an empty version cache.
        /// </summary>
        public static WorkflowCompilationResult CompileForAnalysis(
          Guid versionIdentifier,
          ImageItem initialStepItem,
          WorkflowItemsProvider itemsProvider,
          IEnumerable<string> returnVariableNames)
        {
            return WorkflowCompiler.CompileForAnalysis(versionIdentifier, initialStepItem, itemsProvider, false, returnVariableNames, null);
        }

        /// <summary>
        /// Builds a separate analysis workflow whose object identifier is Guid.Empty and whose
        /// entry is an AnalysisEntryPoint. When a cache is passed in from IncludeWorkflowPathOrNull
        /// or CompileSubworkflow, nested inclusions of a version that was already compiled reuse
        /// the cached graph.
        /// </summary>
        private static WorkflowCompilationResult CompileForAnalysis(
          Guid versionIdentifier,
          ImageItem initialStepItem,
          WorkflowItemsProvider itemsProvider,
          bool compilingIncludedWorkflow,
          IEnumerable<string> returnVariableNames,
          Dictionary<Guid, WorkflowCompiler.IncludedWorkflowSubgraph> subgraphCacheByVersion = null)
        {
            Workflow initialWorkflow = Workflow.Create(Guid.Empty, versionIdentifier, WorkflowCompiler.CompileLanes(initialStepItem));
            WorkflowCompilationResult result = new WorkflowCompilationResult(initialWorkflow, new ConnectorTaskCollection(), returnVariableNames ?? Enumerable.Empty<string>());
            // Compiles with forAnalysis true and parallelity 0, with no public variables and no
            // lane override. The empty previousSteps means the first item has no predecessors to
            // connect to.
            Subgraph subgraph = WorkflowCompiler.CompileSequenceGraph(initialStepItem, new Dictionary<ConnectableItem, Subgraph>(), result, true, 0, itemsProvider, new List<PublicVariableDefinition>(), compilingIncludedWorkflow, null, string.Empty, Guid.Empty, false, Enumerable.Empty<WorkflowStep>(), subgraphCacheByVersion ?? new Dictionary<Guid, WorkflowCompiler.IncludedWorkflowSubgraph>());
            AnalysisEntryPoint entryPoint = new AnalysisEntryPoint(initialWorkflow);
            // The entry point is connected only after the whole graph is compiled, because
            // subgraph.First is only known at that point.
            FluidWorkflowBuilder.Connect<WorkflowStep>(entryPoint, subgraph.First, false);
            initialWorkflow.AddEntryPoint(entryPoint);
            return result;
        }

        /// <summary>
        /// Debug compilation for subworkflows only. The workflow gets a new object identifier, and
        /// its version is the subworkflow identifier when one is given, otherwise a new Guid.
        /// </summary>
        private static WorkflowCompilationResult CompileForDebug(
          ImageItem initialStepItem,
          WorkflowItemsProvider itemsProvider,
          bool compilingIncludedWorkflow,
          IEnumerable<string> returnVariableNames,
          Guid? subworkflowId = null)
        {
            Workflow workflow = Workflow.Create(Guid.NewGuid(), !subworkflowId.HasValue ? Guid.NewGuid() : subworkflowId.Value, WorkflowCompiler.CompileLanes(initialStepItem));
            WorkflowCompilationResult result = new WorkflowCompilationResult(workflow, new ConnectorTaskCollection(), returnVariableNames ?? Enumerable.Empty<string>());
            // The cast requires the start item to be an InitialStepItem; any other ImageItem
            // throws InvalidCastException here.
            workflow.GlobalTypeSpace = ((InitialStepItem)initialStepItem).CachedGlobalTypeSpace;
            // The debugger flag is true, so user task items compile their subworkflows for debug.
            // Each call starts a fresh version cache.
            Subgraph subgraph = WorkflowCompiler.CompileSequenceGraph(initialStepItem, new Dictionary<ConnectableItem, Subgraph>(), result, false, 0, itemsProvider, new List<PublicVariableDefinition>(), compilingIncludedWorkflow, null, string.Empty, Guid.Empty, true, Enumerable.Empty<WorkflowStep>(), new Dictionary<Guid, WorkflowCompiler.IncludedWorkflowSubgraph>());
            UserEntryPoint userEntryPoint = new UserEntryPoint(workflow);
            FluidWorkflowBuilder.Connect<WorkflowStep>(userEntryPoint, subgraph.First, false);
            workflow.AddEntryPoint(userEntryPoint);
            return result;
        }

        /// <summary>
        /// Debug compile of the editor's workflow, using the runtime path with the debugger flag
        /// set. The application name is empty, and the go-back and pause settings come from the
        /// header.
        /// </summary>
        public static WorkflowCompilationResult CompileForDebug(
          IEnumerable<SharedLanguage> languages,
          Guid objectIdentifier,
          Guid versionIdentifier,
          WorkflowModelControl editor,
          WorkflowItemsProvider itemsProvider)
        {
            Workflow initialWorkflow = new Workflow(string.Empty, editor.WorkflowHeader.Properties.PreventUserGoBack, editor.WorkflowHeader.Properties.PreventUserToPause, languages, objectIdentifier, versionIdentifier, WorkflowCompiler.CompileLanes(editor.InitialStepItem));
            InitialStepItem initialStepItem = editor.InitialStepItem;
            IEnumerable<PublicVariableDefinition> publicVariables = editor.WorkflowHeader.PublicVariables;
            // A header without public variables is treated as an empty list, because the runtime
            // overload calls ToArray on it.
            if (publicVariables == null)
                publicVariables = Enumerable.Empty<PublicVariableDefinition>();

            return WorkflowCompiler.CompileForRuntime(initialWorkflow, initialStepItem, itemsProvider, publicVariables, false, null, string.Empty, editor.WorkflowHeader.OutputVariableNames, versionIdentifier, true);
        }

        /// <summary>
        /// Runtime compile that links the workflow to a main identity and version through
        /// Workflow.Create. The caller's connectorIdSuffix is passed through unchanged.
        /// </summary>
        public static WorkflowCompilationResult CompileForRuntime(
          Guid objectIdentifier,
          Guid versionIdentifier,
          Guid mainIdentity,
          Guid mainVersionIdentifier,
          ImageItem initialStepItem,
          WorkflowItemsProvider itemsProvider,
          IEnumerable<PublicVariableDefinition> publicVariables,
          IEnumerable<string> returnVariableNames,
          string connectorIdSuffix)
        {
            Workflow initialWorkflow = Workflow.Create(objectIdentifier, versionIdentifier, mainIdentity, mainVersionIdentifier, WorkflowCompiler.CompileLanes(initialStepItem));
            return WorkflowCompiler.CompileForRuntime(initialWorkflow, initialStepItem, itemsProvider, publicVariables, false, null, connectorIdSuffix, returnVariableNames, versionIdentifier, false);
        }

        /// <summary>
        /// Runtime compile from explicit settings rather than an editor; the connector suffix is
        /// empty.
        /// </summary>
        public static WorkflowCompilationResult CompileForRuntime(
          string applicationName,
          IEnumerable<SharedLanguage> languages,
          Guid objectIdentifier,
          Guid versionIdentifier,
          ImageItem initialStepItem,
          WorkflowItemsProvider itemsProvider,
          IEnumerable<PublicVariableDefinition> publicVariables,
          IEnumerable<string> returnVariableNames,
          bool preventUserGoBack,
          bool preventUserToPause)
        {
            Workflow initialWorkflow = new Workflow(applicationName, preventUserGoBack, preventUserToPause, languages, objectIdentifier, versionIdentifier, WorkflowCompiler.CompileLanes(initialStepItem));
            return WorkflowCompiler.CompileForRuntime(initialWorkflow, initialStepItem, itemsProvider, publicVariables, false, null, string.Empty, returnVariableNames, versionIdentifier, false);
        }

        /// <summary>
        /// Same as the editor-based CompileForDebug, except that the debugger flag is false.
        /// </summary>
        public static WorkflowCompilationResult CompileForRuntime(
          string applicationName,
          IEnumerable<SharedLanguage> languages,
          Guid objectIdentifier,
          Guid versionIdentifier,
          WorkflowModelControl editor,
          WorkflowItemsProvider itemsProvider)
        {
            Workflow initialWorkflow = new Workflow(applicationName, editor.WorkflowHeader.Properties.PreventUserGoBack, editor.WorkflowHeader.Properties.PreventUserToPause, languages, objectIdentifier, versionIdentifier, WorkflowCompiler.CompileLanes(editor.InitialStepItem));
            InitialStepItem initialStepItem = editor.InitialStepItem;
            IEnumerable<PublicVariableDefinition> publicVariables = editor.WorkflowHeader.PublicVariables;
            if (publicVariables == null)
                publicVariables = Enumerable.Empty<PublicVariableDefinition>();

            return WorkflowCompiler.CompileForRuntime(initialWorkflow, initialStepItem, itemsProvider, publicVariables, false, null, string.Empty, editor.WorkflowHeader.OutputVariableNames, versionIdentifier, false);
        }

        /// <summary>
        /// Shared runtime path. The top-level workflow is compiled into a fresh result. An included
        /// workflow is compiled straight into the including Workflow object, with
        /// compilingIncludedWorkflow set, and then neither gets handovers on dangling steps nor
        /// gets an entry point added here.
        /// </summary>
        private static WorkflowCompilationResult CompileForRuntime(
          Workflow workflow,
          ImageItem initialStepItem,
          WorkflowItemsProvider itemsProvider,
          IEnumerable<PublicVariableDefinition> publicVariables,
          bool compilingIncludedWorkflow,
          Lane overrideLane,
          string connectorIdSuffix,
          IEnumerable<string> returnVariableNames,
          Guid versionIdentifier,
          bool debugger)
        {
            WorkflowCompilationResult result = new WorkflowCompilationResult(workflow, new ConnectorTaskCollection(), returnVariableNames ?? Enumerable.Empty<string>());
            // Materialised once because the same definitions are used both for PublicProperties
            // and for every level of CompileSequenceGraph.
            PublicVariableDefinition[] publicVariableArray = publicVariables as PublicVariableDefinition[] ?? publicVariables.ToArray();
            // Each public variable's SourcePath is parsed as a string-typed variable usage and
            // exposed under the variable's name.
            workflow.PublicProperties = publicVariableArray.Select<PublicVariableDefinition, PublicPropertyTemplate>(v => new PublicPropertyTemplate(v.Name, VariableUsage.Parse(v.SourcePath, WorkflowVariable.VariableType.String)));
            workflow.GlobalTypeSpace = ((InitialStepItem)initialStepItem).CachedGlobalTypeSpace;
            Subgraph subgraph = WorkflowCompiler.CompileSequenceGraph(initialStepItem, new Dictionary<ConnectableItem, Subgraph>(), result, false, 0, itemsProvider, publicVariableArray, compilingIncludedWorkflow, overrideLane, connectorIdSuffix, versionIdentifier, debugger, null, new Dictionary<Guid, WorkflowCompiler.IncludedWorkflowSubgraph>());
            // Checked after compilation so that handovers inserted at swimlane crossings count.
            // Workflows with no handover at all are left unchanged.
            if (workflow.AllSteps.OfType<HandoverStep>().Any<HandoverStep>() && !compilingIncludedWorkflow)
            {
                // Finds every step with no outgoing connections outside an online lane. Because
                // work ending offline has to be handed back, such a step gets a HandoverStep.
                // ToList takes a snapshot, so the loop does not enumerate AllSteps while it
                // connects new steps.
                foreach (WorkflowStep step in workflow.AllSteps.ToList<WorkflowStep>().Where<WorkflowStep>(s => !s.HasConnections && s.Lane.Mode != LaneMode.Online))
                {
                    if (step is SingleConnectionStep singleConnectionStep)
                    {
                        FluidWorkflowBuilder.Connect<HandoverStep>(singleConnectionStep, new HandoverStep(workflow, Enumerable.Empty<string>(), false, null, null, null, null), false);
                    }
                    else
                    {
                        // Dangling steps that are neither single-connection, user nor end steps
                        // are left as they are.
                        switch (step)
                        {
                            case UserStep userStep:
                                FluidWorkflowBuilder.Connect<HandoverStep>(userStep, new HandoverStep(workflow, Enumerable.Empty<string>(), false, null, null, null, null));
                                break;
                            case EndStep _:
                                // For an end step the handover goes before it, on every incoming
                                // connection. ToArray copies the list first because Insert rewires
                                // those connections.
                                foreach (Connection connection in step.IncomingConnections().ToArray<Connection>())
                                    connection.Insert(new HandoverStep(workflow, Enumerable.Empty<string>(), false, null, null, null, null));
                                break;
                        }
                    }
                }
            }
            if (!compilingIncludedWorkflow)
                workflow.AddEntryPoint((UserEntryPoint)subgraph.First);
            return result;
        }

        /// <summary>
        /// Yields one Lane per canvas swimlane. Without swimlanes it yields a single lane built
        /// only from the item's own SwimlaneMode, so unassigned steps still have a lane.
        /// </summary>
        private static IEnumerable<Lane> CompileLanes(ImageItem step)
        {
            return step.CanvasSwimlanes.Any<Swimlane>() ? step.CanvasSwimlanes.Select<Swimlane, Lane>(new Func<Swimlane, Lane>(WorkflowCompiler.CompileLane)) : (new Lane[1]
            {
        new Lane(WorkflowCompiler.ConvertSwimlaneMode(step.SwimlaneMode))
            });
        }

        /// <summary>
        /// The lane keeps the swimlane's identifier so that FindLane can map items back to it. Each
        /// configured suitcase item bounded by the swimlane adds its output record and version as
        /// an offline dataset.
        /// </summary>
        private static Lane CompileLane(Swimlane swimlane)
        {
            Lane lane = new Lane(WorkflowCompiler.ConvertSwimlaneMode(swimlane.SwimlaneMode), swimlane.Identifier);
            foreach (SuitcaseItem boundedItem in swimlane.BoundedItems.OfType<SuitcaseItem>().Where<SuitcaseItem>(i => i.HasStepConfiguration()))
                lane.AddOfflineDataset(new OfflineDataset(boundedItem.Configuration.OutputRecord, boundedItem.Configuration.VersionIdentifier));
            return lane;
        }

        private static LaneMode ConvertSwimlaneMode(SwimlaneMode mode)
        {
            switch (mode)
            {
                // Machine and Online both map to LaneMode.Online. Any mode not listed throws
                // NotImplementedException.
                case SwimlaneMode.OfflineStudio:
                    return LaneMode.OfflineDesignTime;
                case SwimlaneMode.OfflineRuntimeWithSeeds:
                    return LaneMode.OfflineRuntimeWithSeeds;
                case SwimlaneMode.OfflineRuntimeGlobal:
                    return LaneMode.OfflineRuntimeGlobal;
                case SwimlaneMode.Machine:
                case SwimlaneMode.Online:
                    return LaneMode.Online;
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Converts one item and then fixes its lane. An override lane wins, which at runtime
        /// places steps of an included workflow in the including item's lane. Otherwise the step's
        /// lane is looked up from the item's parent swimlane; with neither, it keeps whatever the
        /// converter set. Every compiled step is recorded in the result's source mapping for the
        /// item.
        /// </summary>
        private static WorkflowStep CompileCanvasItem(
          ImageItem item,
          WorkflowCompilationResult result,
          bool forAnalysis,
          WorkflowItemsProvider itemsProvider,
          bool compilingIncludedWorkflow,
          Lane overrideLane,
          string connectorIdSuffix,
          Guid versionIdentifier,
          bool forDebug,
          IEnumerable<DataNode> dataNodes,
          Dictionary<Guid, WorkflowCompiler.IncludedWorkflowSubgraph> subgraphCacheByVersion)
        {
            WorkflowStep step = WorkflowCompiler.ConvertCanvasItem(item, result, forAnalysis, itemsProvider, compilingIncludedWorkflow, connectorIdSuffix, versionIdentifier, forDebug, dataNodes, subgraphCacheByVersion);
            if (overrideLane != null)
                step.Lane = overrideLane;
            else if (item.ParentSwimlane != null)
                step.Lane = result.Workflow.FindLane(item.ParentSwimlane.Identifier);
            result.AddSourceMapping(item, step);
            return step;
        }

        /// <summary>
        /// Analysis takes precedence over debug; when both flags are false, the runtime
        /// CanvasItemConverter is used.
        /// </summary>
        private static WorkflowStep ConvertCanvasItem(
          ImageItem item,
          WorkflowCompilationResult result,
          bool forAnalysis,
          WorkflowItemsProvider itemsProvider,
          bool compilingIncludedWorkflow,
          string connectorIdSuffix,
          Guid versionIdentifier,
          bool forDebug,
          IEnumerable<DataNode> dataNodes,
          Dictionary<Guid, WorkflowCompiler.IncludedWorkflowSubgraph> subgraphCacheByVersion)
        {
            if (forAnalysis)
                return WorkflowCompiler.ConvertItemToAnalysisStep(item, result, compilingIncludedWorkflow, itemsProvider, subgraphCacheByVersion);
            return forDebug ? WorkflowCompiler.ConvertItemForDebug(item, result, compilingIncludedWorkflow, itemsProvider, connectorIdSuffix, versionIdentifier, dataNodes) : CanvasItemConverter.Convert(item, result, itemsProvider, compilingIncludedWorkflow, connectorIdSuffix, versionIdentifier, dataNodes);
        }

        /// <summary>
        /// In analysis every item becomes a generic step, so only two shapes exist:
        /// TerminateTaskItem becomes an AnalysisEndStep and everything else an AnalysisStep. Before
        /// conversion, a user task's associated subworkflows are compiled for analysis and attached
        /// to the result.
        /// </summary>
        private static WorkflowStep ConvertItemToAnalysisStep(
          ImageItem item,
          WorkflowCompilationResult result,
          bool compilingIncludedWorkflow,
          WorkflowItemsProvider itemsProvider,
          Dictionary<Guid, WorkflowCompiler.IncludedWorkflowSubgraph> subgraphCacheByVersion)
        {
            if (item is UserTaskItem userTaskItem)
                WorkflowCompiler.CompileSubworkflow(result, itemsProvider, userTaskItem, false, subgraphCacheByVersion);
            AnalysisStep analysisStep;
            if (!(item is TerminateTaskItem))
            {
                // The flag is true only for the initial item of a top-level workflow, not for the
                // start of an included one.
                analysisStep = new AnalysisStep(result.Workflow, item is InitialStepItem && !compilingIncludedWorkflow);
            }
            else
            {
                // End steps pass true unless they belong to an included workflow.
                analysisStep = new AnalysisEndStep(result.Workflow, !compilingIncludedWorkflow);
            }

            analysisStep.DesignerLabel = item.TextLabelItemText;
            return analysisStep;
        }

        /// <summary>
        /// Only user tasks differ from runtime conversion. Their subworkflows are compiled for
        /// debug first, and those results are handed to ConvertUserStep.
        /// </summary>
        private static WorkflowStep ConvertItemForDebug(
          ImageItem item,
          WorkflowCompilationResult result,
          bool compilingIncludedWorkflow,
          WorkflowItemsProvider itemsProvider,
          string connectorIdSuffix,
          Guid versionIdentifier,
          IEnumerable<DataNode> dataNodes)
        {
            if (item is UserTaskItem userTaskItem)
            {
                List<WorkflowCompilationResult> compilationResultList = WorkflowCompiler.CompileSubworkflow(result, itemsProvider, userTaskItem, true, new Dictionary<Guid, WorkflowCompiler.IncludedWorkflowSubgraph>());
                return CanvasItemConverter.ConvertUserStep(userTaskItem, result, itemsProvider, compilingIncludedWorkflow, connectorIdSuffix, versionIdentifier, compilationResultList, dataNodes);
            }
            return CanvasItemConverter.Convert(item, result, itemsProvider, compilingIncludedWorkflow, connectorIdSuffix, versionIdentifier, dataNodes);
        }

        /// <summary>
        /// Finds subworkflows by following the user task's inbound association arrows to their
        /// SubworkflowItems, compiles each one, and registers it on the parent result under its
        /// subworkflow identifier.
        /// </summary>
        private static List<WorkflowCompilationResult> CompileSubworkflow(
          WorkflowCompilationResult result,
          WorkflowItemsProvider itemsProvider,
          UserTaskItem userTaskItem,
          bool forDebug,
          Dictionary<Guid, WorkflowCompiler.IncludedWorkflowSubgraph> subgraphCacheByVersion)
        {
            List<WorkflowCompilationResult> results = new List<WorkflowCompilationResult>();
            foreach (SubworkflowItem subworkflowItem in userTaskItem.InboundConnections.Select<ConnectableItem.Connection, ArrowItem>(c => c.Arrow).OfType<AssociationArrow>().Select<AssociationArrow, ConnectableItem>(a => a.SinkItem).OfType<SubworkflowItem>())
            {
                // Items that were never placed on a canvas get a shared offscreen canvas provider,
                // using the subworkflow's swimlane mode, before anything reads their
                // canvas-dependent state.
                if (subworkflowItem.Configuration.Items.Any<CanvasItem>(c => c.Canvas == null))
                {
                    OffscreenCanvasProvider canvasProvider = new OffscreenCanvasProvider(new List<Swimlane>(), subworkflowItem.Configuration.Items, new SwimlaneMode?(subworkflowItem.SwimlaneMode), new SwimlaneMode?());
                    subworkflowItem.Configuration.Items.ForEach(i => i.SetCanvasProvider(canvasProvider));
                }
                ISubTaskItem subTaskItem = subworkflowItem.GetSubTaskItem(userTaskItem);
                IEnumerable<string> names = subTaskItem.WorkflowOutputVariables ?? Enumerable.Empty<string>();
                // First throws when the subworkflow configuration has no InitialStepItem.
                InitialStepItem initialStepItem = subworkflowItem.Configuration.Items.OfType<InitialStepItem>().First<InitialStepItem>();
                // Debug uses the subworkflow identifier as the workflow version. Analysis uses a
                // new random version and passes on the shared cache, so inclusions inside the
                // subworkflow can reuse cached graphs.
                WorkflowCompilationResult resultForSubgraph = forDebug ? WorkflowCompiler.CompileForDebug(initialStepItem, itemsProvider, false, names, new Guid?(subworkflowItem.Configuration.SubworkflowIdentifier)) : WorkflowCompiler.CompileForAnalysis(Guid.NewGuid(), initialStepItem, itemsProvider, false, names, subgraphCacheByVersion);
                resultForSubgraph.SubworkflowId = new Guid?(subworkflowItem.Configuration.SubworkflowIdentifier);
                result.AddSubWorkflowCompilationResult(subworkflowItem, resultForSubgraph);
                results.Add(resultForSubgraph);
            }
            return results;
        }

        /// <summary>
        /// Memoised depth-first search that answers whether a join item can be reached from this
        /// item along outbound connections. A null item, including an arrow target that is not an
        /// ImageItem, counts as false.
        /// </summary>
        private static bool? LeadsToJoinStep(
          ImageItem item,
          Dictionary<ImageItem, bool?> visitorResult)
        {
            if (item == null)
                return new bool?(false);
            bool? nullable;
            if (visitorResult.TryGetValue(item, out nullable))
                return nullable;
            bool flag = item is JoinTaskItem;
            // The entry is marked unknown (null) before the item's targets are visited, so a cycle
            // back to this item returns null and that path counts as not leading to a join.
            visitorResult.Add(item, new bool?());
            if (!flag)
            {
                foreach (ConnectableItem.Connection outboundConnection in item.OutboundConnections)
                {
                    ImageItem imageItem = outboundConnection.TargetItem as ImageItem;
                    bool? leadsToJoin = WorkflowCompiler.LeadsToJoinStep(imageItem, visitorResult);
                    // For example, with Split to A to Join, Join yields true, so A stores true and
                    // the split stores true. Stopping at the first true skips the remaining
                    // branches.
                    if (leadsToJoin.HasValue && leadsToJoin.GetValueOrDefault())
                    {
                        flag = true;
                        break;
                    }
                }
            }
            visitorResult[item] = new bool?(flag);
            return new bool?(flag);
        }

        /// <summary>
        /// Core recursive compiler. It compiles the item, records it in history, adjusts the
        /// parallel depth, compiles every outbound target, and connects this item's sinks to those
        /// targets according to the sink's step type. It then inserts handover and pickup steps on
        /// arrows that cross swimlanes. It returns the item's subgraph, and callers use its First.
        /// </summary>
        private static Subgraph CompileSequenceGraph(
          ImageItem canvasItem,
          Dictionary<ConnectableItem, Subgraph> history,
          WorkflowCompilationResult result,
          bool forAnalysis,
          int incomingParallelity,
          WorkflowItemsProvider itemsProvider,
          IEnumerable<PublicVariableDefinition> publicVariables,
          bool compilingIncludedWorkflow,
          Lane overrideLane,
          string connectorIdSuffix,
          Guid versionIdentifier,
          bool debugger,
          IEnumerable<WorkflowStep> previousSteps,
          Dictionary<Guid, WorkflowCompiler.IncludedWorkflowSubgraph> subgraphCacheByVersion)
        {
            if (canvasItem == null)
                throw new ArgumentNullException(nameof(canvasItem));
            if (history == null)
                throw new ArgumentNullException(nameof(history));
            Subgraph subgraph;
            // An item reached again through a merge or a loop reuses its first compiled subgraph,
            // so each item is compiled once per history and cycles terminate.
            if (history.TryGetValue(canvasItem, out subgraph))
                return subgraph;
            // A local copy, so the split/join adjustment below affects only this item's targets
            // and not the caller's siblings.
            int parallelity = incomingParallelity;
            Subgraph compiled;
            WorkflowCompiler.IncludedWorkflowSubgraph subworkflowSubgraph = null;
            PublicVariableDefinition[] publicVariableDefinitions = publicVariables as PublicVariableDefinition[] ?? publicVariables.ToArray<PublicVariableDefinition>();
            if (canvasItem.DataSources().Any<ConnectableItem>())
            {
                // An initial step with data sources at runtime gets its seeding logic compiled
                // into a separate seed workflow, which is then embedded in the main one.
                if (canvasItem is InitialStepItem initialStepItem && !forAnalysis)
                {
                    InitialStepConfiguration initialStepConfiguration = initialStepItem.Configuration;
                    // If the swimlane runs seeds offline, the seed workflow uses a full copy of
                    // that lane, including offline datasets. Otherwise it uses an online lane with
                    // the swimlane's identifier, or a new one when the step is in no swimlane.
                    Lane lane = initialStepItem.ParentSwimlane?.RunSeedsOffline ?? false ? WorkflowCompiler.CompileLane(initialStepItem.ParentSwimlane) : new Lane(LaneMode.Online, initialStepItem.ParentSwimlane?.Identifier ?? Guid.NewGuid());
                    // The seed workflow is linked to the main workflow's identity and version. A
                    // missing version becomes Guid.Empty through GetValueOrDefault.
                    WorkflowCompilationResult resultForSubgraph = new WorkflowCompilationResult(Workflow.Create(Guid.NewGuid(), Guid.NewGuid(), result.Workflow.Identity, ((Engine.Model.Executable)result.Workflow).Version.GetValueOrDefault(), lane.Yield<Lane>()), new ConnectorTaskCollection(), Enumerable.Empty<string>());
                    // Chains the initial item's data sources in front of a step for the initial
                    // item, all inside the seed workflow.
                    Subgraph seedGraph = WorkflowCompiler.CompileDataGraph(initialStepItem, resultForSubgraph, false, itemsProvider, 0, versionIdentifier, connectorIdSuffix, debugger, subgraphCacheByVersion);
                    FluidWorkflowBuilder.Connect<WorkflowStep>(resultForSubgraph.Workflow.AddEntryPoint(new UserEntryPoint(resultForSubgraph.Workflow)), seedGraph.First, false);
                    IEnumerable<string> seedReturnVariableNames = Enumerable.Empty<string>();
                    // Only a seed table source makes the seed workflow return the seed record
                    // table member.
                    if (initialStepConfiguration.SeedTableSourceOrNull != null)
                        seedReturnVariableNames = (new string[1]
                        {
              RecordVariable.SeedRecordTableMember
                        });
                    EndStep step = new EndStep(resultForSubgraph.Workflow, seedReturnVariableNames, Guid.Empty, Guid.Empty, VariableMappingCollection.Empty());
                    if (initialStepConfiguration.SeedTableSourceOrNull != null)
                    {
                        // Assigns the seed table member from a template that wraps the source's
                        // variable usage in braces, so the value is substituted at run time.
                        AssignmentStep assignmentStep = new AssignmentStep(resultForSubgraph.Workflow, new Assignment(RecordVariable.SeedRecordTableMember, (TemplateString)("{" + initialStepConfiguration.SeedTableSourceOrNull.VariableUsage?.ToString() + "}")));
                        FluidWorkflowBuilder.Connect<EndStep>(assignmentStep, step, false);
                        // Replacing Last drops the initial item's step from the seed workflow, so
                        // the chain of data sources ends in the assignment and then the end step,
                        // or in the end step alone.
                        seedGraph.Last.Replace(assignmentStep);
                    }
                    else
                        seedGraph.Last.Replace(step);
                    result.Workflow.EmbedWorkflow(resultForSubgraph.Workflow);
                    result.ConnectorTasks.Include(resultForSubgraph.ConnectorTasks);
                    // The seed workflow's connector tasks and runtime connector instances are
                    // merged into the main result, together with its version and key name.
                    result.SeedConnectorInstances.Include(resultForSubgraph.RunTimeConnectorInstances);
                    Guid? version = ((Engine.Model.Executable)resultForSubgraph.Workflow).Version;
                    result.SeedWorkflowVersion = new Guid?(version.Value);
                    result.SeedKeyName = initialStepConfiguration.SeedTableKeyOrNull?.VariableUsage.ToString();
                    // The initial item itself is compiled again into the main workflow, as a plain
                    // step with no data nodes.
                    compiled = new Subgraph(WorkflowCompiler.CompileCanvasItem(initialStepItem, result, false, itemsProvider, compilingIncludedWorkflow, overrideLane, connectorIdSuffix, versionIdentifier, debugger, Enumerable.Empty<DataNode>(), subgraphCacheByVersion));
                }
                else
                    compiled = !forAnalysis ? WorkflowCompiler.CompileDataGraphAsDataNodes(canvasItem, result, itemsProvider, versionIdentifier, connectorIdSuffix, debugger, subgraphCacheByVersion) : WorkflowCompiler.CompileDataGraph(canvasItem, result, forAnalysis, itemsProvider, parallelity, versionIdentifier, connectorIdSuffix, debugger, subgraphCacheByVersion);
            }
            else if (canvasItem is IncludedWorkflowItem includedWorkflowItem && itemsProvider != null)
            {
                // Returns null when the inclusion has no configuration or its version cannot be
                // resolved; those cases are handled in the branches below.
                subworkflowSubgraph = WorkflowCompiler.IncludeWorkflowPathOrNull(includedWorkflowItem, result, itemsProvider, publicVariableDefinitions, overrideLane, forAnalysis, parallelity, debugger, subgraphCacheByVersion);
                if (subworkflowSubgraph != null)
                {
                    compiled = subworkflowSubgraph.Subgraph;
                    // In analysis, an inclusion that has predecessors is not wired in as the
                    // included graph. It becomes a single placeholder step instead, which the
                    // predecessors are connected to directly. Clearing subworkflowSubgraph makes
                    // that placeholder the only sink.
                    if (forAnalysis && previousSteps.Any<WorkflowStep>())
                    {
                        WorkflowStep includedStep = WorkflowCompiler.CompileCanvasItem(includedWorkflowItem, result, forAnalysis, itemsProvider, compilingIncludedWorkflow, overrideLane, connectorIdSuffix, versionIdentifier, debugger, Enumerable.Empty<DataNode>(), subgraphCacheByVersion);
                        compiled = new Subgraph(includedStep);
                        subworkflowSubgraph = null;
                        foreach (WorkflowStep previousStep in previousSteps)
                            previousStep.ConnectSingleTarget(includedStep, new ConnectableItem.Connection(), parallelity, true);
                    }
                }
                else if (forAnalysis)
                {
                    // An unresolved inclusion in analysis still gets a mapped step so that the
                    // item stays traceable.
                    AnalysisStep analysisStep = new AnalysisStep(result.Workflow, true);
                    compiled = new Subgraph(analysisStep);
                    result.AddSourceMapping(canvasItem, analysisStep);
                }
                else
                {
                    // An unresolved inclusion at runtime becomes an empty push/pop pair carrying
                    // only the configured version.
                    PushStep pushStep = new PushStep(result.Workflow, includedWorkflowItem.Configuration.VersionIdentifier);
                    PopStep popStep = new PopStep(result.Workflow, Enumerable.Empty<string>());
                    compiled = new Subgraph(pushStep, popStep);
                }
            }
            else
                compiled = new Subgraph(WorkflowCompiler.CompileCanvasItem(canvasItem, result, forAnalysis, itemsProvider, compilingIncludedWorkflow, overrideLane, connectorIdSuffix, versionIdentifier, debugger, Enumerable.Empty<DataNode>(), subgraphCacheByVersion));
            // Recorded after the item's own compilation but before its targets are compiled, so an
            // arrow leading back here finds it in history.
            history.Add(canvasItem, compiled);
            switch (canvasItem)
            {
                // Only a split from which some join can be reached raises the depth. For example,
                // at depth 0 a split feeding a join compiles its branches at 1, and the join's
                // targets return to 0.
                case SplitTaskItem _ when WorkflowCompiler.LeadsToJoinStep(canvasItem, new Dictionary<ImageItem, bool?>()).GetValueOrDefault():
                    parallelity++;
                    break;
                case JoinTaskItem _:
                    parallelity--;
                    break;
            }
            // An included workflow has one sink per exit step, so each exit is wired to every
            // outbound target; for any other item the single sink is compiled.Last.
            WorkflowStep[] sinks = subworkflowSubgraph != null ? subworkflowSubgraph.EndSteps.ToArray<WorkflowStep>() : (WorkflowStep[])null ?? new WorkflowStep[1]
            {
        compiled.Last
            };
            // Compiles every outbound target that is an ImageItem, depth-first, passing the
            // current sinks as their predecessors. ToArray runs all of the recursion before any
            // wiring starts.
            CompiledTarget<ConnectableItem.Connection, WorkflowStep>[] targets = canvasItem.OutboundConnections.SelectWhere<ConnectableItem.Connection, CompiledTarget<ConnectableItem.Connection, WorkflowStep>>(c => c.Arrow.TargetItem is ImageItem, c => new CompiledTarget<ConnectableItem.Connection, WorkflowStep>(c, WorkflowCompiler.CompileSequenceGraph((ImageItem)c.Arrow.TargetItem, history, result, forAnalysis, parallelity, itemsProvider, publicVariableDefinitions, compilingIncludedWorkflow, overrideLane, connectorIdSuffix, versionIdentifier, debugger, sinks, subgraphCacheByVersion).First)).ToArray<CompiledTarget<ConnectableItem.Connection, WorkflowStep>>();
            foreach (WorkflowStep sink in sinks)
            {
                if (forAnalysis)
                {
                    // Analysis ignores step kinds: each sink gets one connection to every target,
                    // tagged with the current depth. The cast throws if a sink is not an
                    // AnalysisStep.
                    sink.Cast<AnalysisStep>().Connections.AddRange(targets.Select<CompiledTarget<ConnectableItem.Connection, WorkflowStep>, AnalysisStepConnection>(c => new AnalysisStepConnection(c.Compiled, parallelity)));
                }
                else if (targets.Length == 1)
                {
                    // With one target, the designer connection is passed along so the step can
                    // read what it needs from it.
                    sink.ConnectSingleTarget(targets.First<CompiledTarget<ConnectableItem.Connection, WorkflowStep>>().Compiled, targets.First<CompiledTarget<ConnectableItem.Connection, WorkflowStep>>().Connection, parallelity, false);
                }
                else if (targets.Length > 1)
                {
                    switch (sink)
                    {
                        case DecisionStep decisionStep:
                            foreach (CompiledTarget<ConnectableItem.Connection, WorkflowStep> current in targets)
                            {
                                FlowRuleCollection flowRuleCollection = current.Connection.Arrow.Tag as FlowRuleCollection;
                                // An arrow without rules, or with an empty rule collection,
                                // becomes a fallback branch. Any other arrow is guarded by its
                                // rules, converted to a flow script expression.
                                if (flowRuleCollection?.IsEmpty ?? true)
                                    FluidWorkflowBuilder.ConnectFallback<WorkflowStep>(decisionStep, current.Compiled);
                                else
                                    FluidWorkflowBuilder.ConnectWithRules<WorkflowStep>(decisionStep, new RuleSet(flowRuleCollection.ToFlowScriptExpression()), current.Compiled);
                            }
                            break;
                        case UserStep userStep:
                            // Exits are added in ascending priority, and arrows without an exit
                            // configuration count as priority 1. OrderBy is stable, so ties keep
                            // their outbound order.
                            foreach (CompiledTarget<ConnectableItem.Connection, WorkflowStep> workflowStepPrototype in targets.OrderBy<CompiledTarget<ConnectableItem.Connection, WorkflowStep>, int>(t => (t.Connection.Arrow.Tag as UserStepExitConfiguration)?.Priority ?? 1))
                            {
                                UserStepExitConfiguration tag = workflowStepPrototype.Connection.Arrow.Tag as UserStepExitConfiguration;
                                // Without an exit configuration the exit has no text and no
                                // condition, and it is neither default nor always enabled.
                                FluidWorkflowBuilder.Connect<WorkflowStep>(userStep, workflowStepPrototype.Compiled, DesignerLocalizedStringExtensions.ToLocalizedTemplateString(tag?.Text), tag != null ? (TemplateString)tag.Condition : null, tag?.IsDefault ?? false, tag?.IsAlwaysEnabled ?? false);
                            }
                            break;
                        case SplitStep splitStep:
                            Swimlane parentSwimlane = canvasItem.ParentSwimlane;
                            // Only the first target in the split's own swimlane becomes the
                            // continuation; every target in another swimlane becomes a spawned
                            // branch.
                            CompiledTarget<ConnectableItem.Connection, WorkflowStep> continuation = targets.FirstOrDefault<CompiledTarget<ConnectableItem.Connection, WorkflowStep>>(t => t.Connection.TargetSwimlane == parentSwimlane);
                            IEnumerable<CompiledTarget<ConnectableItem.Connection, WorkflowStep>> spawned = targets.Where<CompiledTarget<ConnectableItem.Connection, WorkflowStep>>(t => t.Connection.TargetSwimlane != parentSwimlane);
                            if (continuation != null)
                                splitStep.ContinuationConnectionOrNull = Connection.To(continuation.Compiled);
                            foreach (CompiledTarget<ConnectableItem.Connection, WorkflowStep> spawnTarget in spawned)
                                FluidWorkflowBuilder.ConnectSpawn(splitStep, spawnTarget.Compiled);
                            break;
                        default:
                            // A step kind not listed above cannot take several outgoing
                            // connections, so this is a hard error. With zero targets, nothing is
                            // connected.
                            throw new NotSupportedException("Step '" + sink.DesignerLabel + "' is a single connection step but has more than one output");
                    }
                }
                // Every arrow whose target sits in another swimlane gets a handover on the sink's
                // connection to that target. For example, A in lane X connected to B in lane Y
                // becomes A, Handover, Pickup in Y, then B.
                foreach (CompiledTarget<ConnectableItem.Connection, WorkflowStep> target in targets)
                {
                    Swimlane swimlane = target.Connection.Arrow.TargetItem.ParentSwimlane;
                    if (swimlane != canvasItem.ParentSwimlane)
                    {
                        // Nothing is inserted when the sink has no connection to that target, for
                        // instance a user step whose exit was not created.
                        Connection connect = sink.FindConnectionOrNull(target.Compiled);
                        if (connect != null)
                        {
                            // This cast requires a crossing arrow to be a SequenceArrow. Its
                            // switch configuration may be null, and then every setting below falls
                            // back to its default.
                            SwimlaneSwitchConfiguration switchConfiguration = ((SequenceArrow)target.Connection.Arrow).SwimlaneSwitchConfigOrNull;
                            // The default task name is the same in every language, for example
                            // "Orders - Warehouse" for workflow Orders and target swimlane
                            // Warehouse. It is empty when the workflow has no languages.
                            LocalizedTemplateString defaultTaskName = result.Workflow.Languages != null ? LocalizedTemplateString.FromDictionary(result.Workflow.Languages.ToDictionary<string, string, TemplateString>(i => i, i => new TemplateString(result.Workflow.WorkflowName + " - " + target.Connection.TargetSwimlane.Name))) : LocalizedTemplateString.Empty;
                            // The handover carries the target swimlane's roles, or no roles, along
                            // with the notification settings and the optional user and role
                            // override expressions. The configured task name is used unless it is
                            // null or empty.
                            HandoverStep handoverStep = new HandoverStep(result.Workflow, swimlane.Roles ?? Enumerable.Empty<string>(), switchConfiguration?.SendGroupPushNotifications ?? false, switchConfiguration?.GroupPushNotification.ToLocalizedTemplateString(), switchConfiguration?.TaskName.ToLocalizedTemplateString().IfNullOrEmpty(defaultTaskName), switchConfiguration?.UserOverrideExpression?.ToTemplateString(), switchConfiguration?.RoleOverrideExpression?.ToTemplateString());
                            connect.Insert(handoverStep);
                            // A join target gets no pickup step after the handover.
                            if (!(target.Compiled is JoinStep))
                            {
                                PickupStep single = FluidWorkflowBuilder.InLane<PickupStep>(new PickupStep(result.Workflow), result.Workflow.FindLane(swimlane.Identifier));
                                handoverStep.Connection.Insert(single);
                            }
                        }
                    }
                }
            }
            return compiled;
        }

        /// <summary>
        /// Compiles one included workflow version and returns its entry and exits, or null if it
        /// cannot be resolved. In analysis it becomes a separate cached workflow. At runtime its
        /// steps are added straight into the including workflow and then identified by comparing
        /// step identities before and after.
        /// </summary>
        private static WorkflowCompiler.IncludedWorkflowSubgraph IncludeWorkflowPathOrNull(
          IncludedWorkflowItem item,
          WorkflowCompilationResult result,
          WorkflowItemsProvider itemsProvider,
          IEnumerable<PublicVariableDefinition> publicVariables,
          Lane overrideLane,
          bool analysis,
          int parallelity,
          bool debugger,
          Dictionary<Guid, WorkflowCompiler.IncludedWorkflowSubgraph> cacheByVersion)
        {
            if (item.Configuration == null || !itemsProvider.CanResolveVersionDependency(item.Configuration.VersionIdentifier))
                return null;
            WorkflowCompiler.IncludedWorkflowSubgraph includedWorkflowSubgraph;
            // In analysis every inclusion of the same version shares one compiled graph and its
            // end steps.
            if (analysis && cacheByVersion.TryGetValue(item.Configuration.VersionIdentifier, out includedWorkflowSubgraph))
                return includedWorkflowSubgraph;
            IEnumerable<string> outputVariableNames = (item.Configuration.OutputVariableCollection != null ? item.Configuration.OutputVariableCollection.WorkflowVariableCollection.Select<WorkflowVariable, string>(v => v.Name) : null) ?? (new string[0]);
            // Snapshot of the existing step identities, taken before the runtime compile adds the
            // included steps to this same workflow.
            Dictionary<Guid, WorkflowStep> preSteps = result.Workflow.AllSteps.ToDictionary<WorkflowStep, Guid>(s => s.Identity);
            InitialStepItem initialStepItem = itemsProvider.GetItems(item.Configuration.VersionIdentifier).OfType<InitialStepItem>().First<InitialStepItem>();
            // Runtime compiles into result.Workflow in the override lane, or in the item's own
            // swimlane lane. Each inclusion gets a new short Guid as connector suffix, so
            // connector ids differ per inclusion.
            WorkflowCompilationResult resultForSubgraph = analysis ? WorkflowCompiler.CompileForAnalysis(item.Configuration.VersionIdentifier, initialStepItem, itemsProvider, true, outputVariableNames, cacheByVersion) : WorkflowCompiler.CompileForRuntime(result.Workflow, initialStepItem, itemsProvider, publicVariables, true, overrideLane ?? (item.ParentSwimlane != null ? result.Workflow.FindLane(item.ParentSwimlane.Identifier) : null), GuidExtensions.ToShortGuid(Guid.NewGuid()), outputVariableNames, item.Configuration.VersionIdentifier, debugger);
            // Taken before IncludeWorkflowCompilationResult, so only steps added by the nested
            // compile are picked up.
            List<WorkflowStep> addedSteps = (result.Workflow.AllSteps.Where<WorkflowStep>(s => !preSteps.ContainsKey(s.Identity))).ToList<WorkflowStep>();
            result.IncludeWorkflowCompilationResult(item, resultForSubgraph, analysis, parallelity, debugger);
            if (analysis)
            {
                List<AnalysisEndStep> endSteps = resultForSubgraph.Workflow.AllSteps.OfType<AnalysisEndStep>().ToList<AnalysisEndStep>();
				if (item.Configuration?.OutputRecord != null)
				{
					// Exit steps return a record only when both the output record and the output
					// variables are configured.
					if (item.Configuration?.OutputVariableCollection != null)
						endSteps.ForEach(e => e.ResultVariable = new RecordVariable(item.Configuration.OutputRecord, item.Configuration.OutputVariableCollection.WorkflowVariableCollection));
				}
				WorkflowEntryPoint first = resultForSubgraph.Workflow.EntryPoints.First<WorkflowEntryPoint>();
                WorkflowCompiler.IncludedWorkflowSubgraph workflowSubgraph = new WorkflowCompiler.IncludedWorkflowSubgraph()
                {
                    Subgraph = new Subgraph(first),
                    EndSteps = endSteps
                };
                // Cached only after it is built. Nested inclusions of the same version compiled
                // during this call still miss the cache.
                cacheByVersion[item.Configuration.VersionIdentifier] = workflowSubgraph;
                return workflowSubgraph;
            }
            // Nested inclusions already had their push mappings set by their own call, so this
            // inclusion's push is the first added PushStep whose mappings are still null. First
            // throws when there is none.
            PushStep pushStep = addedSteps.OfType<PushStep>().First<PushStep>(p => p.StartVariableMappings == null);
            // Likewise, exits of this inclusion are the added PopSteps with no output record yet;
            // nested exits already carry one.
            PopStep[] exitPopSteps = addedSteps.OfType<PopStep>().Where<PopStep>(p => string.IsNullOrEmpty(p.OutputRecordName)).ToArray<PopStep>();
            pushStep.StartVariableMappings = item.Configuration.VariableMappings?.VariableMappingCollection ?? VariableMappingCollection.Empty();
            exitPopSteps.ForEach(p => p.OutputRecordName = item.Configuration.OutputRecord);
            return new WorkflowCompiler.IncludedWorkflowSubgraph()
            {
                Subgraph = new Subgraph(pushStep),
                EndSteps = exitPopSteps
            };
        }

        /// <summary>
        /// Analysis-style data flow. The item's step is compiled, and each data source's chain is
        /// placed in front of whatever currently comes first. For example, item X with sources S1
        /// then S2 yields S2 chain, S1 chain, X, and the result is Subgraph(first of S2, X).
        /// </summary>
        private static Subgraph CompileDataGraph(
          ImageItem canvasItem,
          WorkflowCompilationResult result,
          bool forAnalysis,
          WorkflowItemsProvider itemsProvider,
          int parallelity,
          Guid versionIdentifier,
          string connectorIdSuffix,
          bool debugger,
          Dictionary<Guid, WorkflowCompiler.IncludedWorkflowSubgraph> subgraphCacheByVersion)
        {
            if (canvasItem == null)
                throw new ArgumentNullException(nameof(canvasItem));
            WorkflowStep workflowStep = WorkflowCompiler.CompileCanvasItem(canvasItem, result, forAnalysis, itemsProvider, false, null, connectorIdSuffix, versionIdentifier, debugger, Enumerable.Empty<DataNode>(), subgraphCacheByVersion);
            WorkflowStep first = workflowStep;
            foreach (ImageItem next in canvasItem.DataSources().Cast<ImageItem>())
            {
                // Each data source, and its own sources in turn, is compiled recursively with a
                // fresh inclusion cache, with no lane override, and not as part of an included
                // workflow.
                Subgraph source = WorkflowCompiler.CompileDataGraph(next, result, forAnalysis, itemsProvider, parallelity, versionIdentifier, connectorIdSuffix, debugger, new Dictionary<Guid, WorkflowCompiler.IncludedWorkflowSubgraph>());
                source.Last.ConnectSingleTarget(first, null, parallelity, false);

                first = source.First;
            }
            return new Subgraph(first, workflowStep);
        }

        private static Subgraph CompileDataGraphAsDataNodes(
          ImageItem canvasItem,
          WorkflowCompilationResult result,
          WorkflowItemsProvider itemsProvider,
          Guid versionIdentifier,
          string connectorIdSuffix,
          bool debugger,
          Dictionary<Guid, WorkflowCompiler.IncludedWorkflowSubgraph> subgraphCacheByVersion)
        {
            // Select is deferred, so the source steps are compiled only when CompileCanvasItem's
            // converter enumerates dataNodes, not here.
            IEnumerable<DataNode> dataNodes = canvasItem.DataSources().Cast<ImageItem>().Select<ImageItem, DataNode>(source => WorkflowCompiler.CompileDataNode(source, result, itemsProvider, connectorIdSuffix, versionIdentifier, debugger));
            WorkflowStep workflowStep = WorkflowCompiler.CompileCanvasItem(canvasItem, result, false, itemsProvider, false, null, connectorIdSuffix, versionIdentifier, debugger, dataNodes, subgraphCacheByVersion);
            // The whole data flow hangs off one step, so that step is both entry and exit.
            return new Subgraph(workflowStep, workflowStep);
        }

        /// <summary>
        /// Compiles an item into a DataNode whose own data sources become nested DataNodes, again
        /// deferred until enumeration. The step must be a SingleConnectionStep, otherwise
        /// ProgrammerSanityException is thrown.
        /// </summary>
        private static DataNode CompileDataNode(
          ImageItem item,
          WorkflowCompilationResult result,
          WorkflowItemsProvider itemsProvider,
          string connectorIdSuffix,
          Guid versionIdentifier,
          bool forDebug)
        {
            IEnumerable<DataNode> dataNodes = item.DataSources().Cast<ImageItem>().Select<ImageItem, DataNode>(source => WorkflowCompiler.CompileDataNode(source, result, itemsProvider, connectorIdSuffix, versionIdentifier, forDebug));
            return WorkflowCompiler.CompileCanvasItem(item, result, false, itemsProvider, false, null, connectorIdSuffix, versionIdentifier, forDebug, dataNodes, new Dictionary<Guid, WorkflowCompiler.IncludedWorkflowSubgraph>()) is SingleConnectionStep singleConnectionStep ? new DataNode(singleConnectionStep) : throw new ProgrammerSanityException("Only single-connection steps can participate in data flows.");
        }
    }
}
