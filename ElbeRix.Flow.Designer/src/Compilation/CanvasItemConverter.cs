/*
 * Turns designer canvas items into engine workflow steps during workflow compilation. Convert
 * checks the item's runtime type and hands it to a private converter for that kind. Most
 * converters read the item's optional configuration and fall back to empty or default values when
 * it is null. Machine tasks and user tasks also write into the shared WorkflowCompilationResult:
 * machine tasks register connector tasks and connector instances, and user tasks compile their
 * associated subworkflows, embed them and merge their connector data. The
 * compilingIncludedWorkflow flag makes initial and terminate items compile to PushStep and PopStep
 * instead of an entry point and an end step.
 */
using ElbeRix.Flow.Designer;
using ElbeRix.Flow.Designer.Canvas.CanvasProviders;
using ElbeRix.Flow.Designer.Canvas.Items;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Extensions;
using ElbeRix.Flow.Designer.StepConfiguration;
using ElbeRix.Flow.Designer.StepConfiguration.User;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Designer.WorkflowConfiguration;
using ElbeRix.Flow.Engine;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Model.Machine;
using ElbeRix.Flow.Engine.Model.Triggers;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Rule;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Framework;
using ElbeRix.Framework.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Designer.Compilation
{
    /// <summary>
    /// Holds no state of its own; everything a conversion produces goes into the returned step or
    /// into the passed compilation result.
    /// </summary>
    internal static class CanvasItemConverter
    {
        /// <summary>
        /// Converts a canvas item to a step in the compiled workflow.
        /// </summary>
        /// <param name="item">The canvas item to convert.</param>
        /// <param name="result">The compilation result.</param>
        /// <param name="itemsProvider">The items provider that provides the canvas item if a subworkflow is to be compiled.</param>
        /// <param name="compilingIncludedWorkflow">Whether a workflow is currently being compiled that will be included as a subworkflow in an ongoing workflow compilation.</param>
        /// <param name="fragmentSuffix">A string to make the identifier of this canvas item unique, for example, when it is part of a compiled subworkflow.</param>
        /// <param name="dataSources">Data sources to add to the workflow in editing mode/step execution.</param>
        /// <returns>A step in a compiled workflow for the given canvas item.</returns>
        public static WorkflowStep Convert(ConnectableItem item, WorkflowCompilationResult result, WorkflowItemsProvider itemsProvider, bool compilingIncludedWorkflow, string fragmentSuffix, Guid versionIdentifier, IEnumerable<DataNode> dataSources)
        {
            // Each branch tests one item type and returns on the first match. Any type that
            // matches no branch falls through to the exception at the end. The versionIdentifier
            // is used only by this initial-step branch.
            if (item is InitialStepItem initialStep) return ConvertInitialStepItem(initialStep, result.Workflow, compilingIncludedWorkflow, versionIdentifier);
            // This path passes null for already compiled subworkflows, so every subworkflow
            // associated with the user task is compiled afresh.
            if (item is UserTaskItem userTaskItem) return ConvertUserTaskItem(userTaskItem, result, itemsProvider, fragmentSuffix, null, dataSources);
            if (item is AssignmentItem assignmentItem) return ConvertAssignmentItem(assignmentItem, result.Workflow, dataSources);
            if (item is DecisionTaskItem)
                return ConvertDecisionTaskItem(result.Workflow, dataSources);
            if (item is AssertTaskItem assertTaskItem) return ConvertAssertTaskItem(assertTaskItem, result.Workflow, dataSources);
            if (item is MachineTaskItem machineTaskItem) return ConvertMachineTaskItem(machineTaskItem, result, fragmentSuffix, dataSources);
            // The return variable names come from the compilation result. They are used for the
            // pop step in included workflows and for the end step otherwise.
            if (item is TerminateTaskItem failureTaskItem) return ConvertEndStepItem(failureTaskItem, result.Workflow, compilingIncludedWorkflow, result.ReturnVariableNames);
            if (item is TableItem tableItem) return ConvertTableItem(tableItem, result.Workflow, dataSources);
            if (item is ScriptTaskItem scriptTaskItem) return ConvertScriptTaskItem(scriptTaskItem, result.Workflow, dataSources);
            if (item is CheckpointItem checkpointItem) return ConvertCheckpointItem(checkpointItem, result.Workflow, dataSources);
            if (item is SplitTaskItem)
                return ConvertSplitTaskItem(result.Workflow);
            if (item is JoinTaskItem joinStepItem)
                return ConvertJoinTaskItem(joinStepItem, result.Workflow);
            if (item is LogPointItem logPointItem)
                return ConvertLogPointItem(logPointItem, result.Workflow, dataSources);
            if (item is EventItem eventItem)
                return ConvertEventItem(eventItem, result.Workflow);

            // Reports the full type name of the unmapped item.
            throw ProgrammerSanityException.MissingMapping(item.GetType().FullName);
        }

        /// <summary>
        /// Unlike Convert, this entry point accepts subworkflows that are already compiled. The
        /// user task converter reuses any whose SubworkflowId matches instead of compiling it
        /// again. compilingIncludedWorkflow and versionIdentifier are accepted but not passed on.
        /// </summary>
        public static WorkflowStep ConvertUserStep(UserTaskItem item, WorkflowCompilationResult result, WorkflowItemsProvider itemsProvider, bool compilingIncludedWorkflow, string fragmentSuffix, Guid versionIdentifier, List<WorkflowCompilationResult> compiledSubworkflows, IEnumerable<DataNode> dataSources)
        {
            return ConvertUserTaskItem(item, result, itemsProvider, fragmentSuffix, compiledSubworkflows, dataSources);
        }

        /// <summary>
        /// Compiles one subworkflow, or takes the given precompiled result, then embeds it into the
        /// current workflow and merges its connector tasks and runtime connector instances into the
        /// result.
        /// </summary>
        private static void CompileSubworkflowItem(SubworkflowItem subworkflowItem, WorkflowCompilationResult result, WorkflowItemsProvider itemsProvider, string connectorIdSuffix, WorkflowCompilationResult subworkflow)
        {
            // ensure subworkflow items are properly instantiated and assigned
            // to a fake canvas so that they may be validated and compiled
            if (subworkflowItem.Configuration.Items.Any(c => c.Canvas == null))
            {
                // The offscreen canvas has no swimlanes and is built from the subworkflow's own
                // items and swimlane mode.
                var offscreenCanvasProvider = new OffscreenCanvasProvider(new List<Canvas.Swimlanes.Swimlane>(), subworkflowItem.Configuration.Items, subworkflowItem.SwimlaneMode);

                // If any item lacks a canvas, all items are moved to the offscreen provider,
                // including those that already had one.
                subworkflowItem.Configuration.Items.ForEach(i => i.SetCanvasProvider(offscreenCanvasProvider));
            }

            // Compilation starts from the first initial step found. Without one there is no entry,
            // so the sanity exception below is thrown.
            var initialStepItem = subworkflowItem.Configuration.Items.OfType<InitialStepItem>().FirstOrDefault();

            if (initialStepItem == null)
            {
                throw new ProgrammerSanityException("Missing initial step in subworkflow");
            }

            // An empty Guid counts as unset here. In that case the current workflow's own version
            // and identity are passed as the main ones; otherwise the main values already set on
            // it are passed along.
            var mainVersion = result.Workflow.MainVersion != Guid.Empty ? result.Workflow.MainVersion : result.Workflow.Version;
            var mainIdentity = result.Workflow.MainIdentity != Guid.Empty ? result.Workflow.MainIdentity : result.Workflow.Identity;

            // A non-null precompiled subworkflow skips compilation entirely. Otherwise it is
            // compiled for runtime with no public variables, the output variables of the linked
            // sub task, and the connector id suffix.
            var subworkflowCompilationResult = subworkflow ?? WorkflowCompiler.CompileForRuntime(
                result.Workflow.Identity,
                subworkflowItem.Configuration.SubworkflowIdentifier,
                mainIdentity,
                mainVersion,
                initialStepItem,
                itemsProvider,
                Enumerable.Empty<PublicVariableDefinition>(),
                subworkflowItem.GetSubTaskItem(subworkflowItem.GetUserStepItem()).WorkflowOutputVariables,
                connectorIdSuffix);

            // Embedding and merging run for both reused and freshly compiled subworkflows, so a
            // reused result still contributes its connector tasks and instances.
            result.Workflow.EmbedWorkflow(subworkflowCompilationResult.Workflow);
            result.ConnectorTasks.Include(subworkflowCompilationResult.ConnectorTasks);
            result.RunTimeConnectorInstances.Include(subworkflowCompilationResult.RunTimeConnectorInstances);
        }

        /// <summary>
        /// Builds a connector task identifier of the form identity-shortversion-newguid, plus a
        /// trailing -suffix when a fragment suffix is given. The fresh Guid makes each call yield a
        /// new identifier.
        /// </summary>
        private static MachineStep ConvertMachineTaskItem(MachineTaskItem item, WorkflowCompilationResult result, string fragmentSuffix, IEnumerable<DataNode> dataSources)
        {
            var connectorTaskIdentifier = item.Identity + "-" + result.Workflow.Version.ToShortGuid() + "-" + Guid.NewGuid().ToShortGuid();

            if (!string.IsNullOrEmpty(fragmentSuffix)) connectorTaskIdentifier = connectorTaskIdentifier + "-" + fragmentSuffix;

            // Adds the task only if its identifier is not already present, so an existing entry is
            // never replaced or added twice.
            if (!result.ConnectorTasks.ConnectorTasks.ContainsKey(connectorTaskIdentifier))
            {
                // With a null configuration, the command element, instance name and target
                // variable are all passed as null.
                var connectorTask = new ConnectorTask(connectorTaskIdentifier, item.Configuration?.CommandElement, item.Configuration?.ConnectorInstanceName, item.Configuration?.TargetVariableName);

                result.ConnectorTasks.ConnectorTasks.Add(connectorTaskIdentifier, connectorTask);
            }

            // The connector instance is registered on every call, including when the task
            // identifier was already present.
            result.RunTimeConnectorInstances.AddConnectorInstance(item.Configuration?.ConnectorInstanceName, item.Configuration?.ConnectorTypeName, item.Configuration?.ConnectorId);

            // Defaults for a missing configuration: an empty client message, an empty parameter
            // template list, reversible set to true, and null target variable and offline script.
            return new MachineStep(result.Workflow, connectorTaskIdentifier, item.Configuration?.ConnectorInstanceName, item.Configuration?.ClientMessage?.ToLocalizedTemplateString() ?? LocalizedTemplateString.Empty, item.Configuration?.CachedParameterTemplates ?? new List<TaskParameterTemplate>(), item.Configuration?.IsReversible ?? true, item.Configuration?.TargetVariableName, item.Configuration?.OfflineScript, dataSources);
        }

        private static WorkflowStep ConvertInitialStepItem(InitialStepItem item, Engine.Model.Workflow workflow, bool compilingIncludedWorkflow, Guid versionIdentifier)
        {
            // Roles come from the parent swimlane when it has a role list, and stay empty
            // otherwise.
            var swimlaneRoles = new List<string>();
            if (item.ParentSwimlane?.Roles != null)
            {
                swimlaneRoles = item.ParentSwimlane.Roles;
            }

            // A seed table source switches the start parameters to the auto-start set.
            var startParameters =
                item.Configuration.SeedTableSourceOrNull != null ?
                    item.Configuration.AutoStartParameters :
                    item.Configuration.StartParameters;

            // An included workflow starts with a push step carrying the version identifier.
            // Otherwise the entry point can be started without parameters when that is configured
            // or when there are no start variables. It is placed in the swimlane found by
            // identifier, or in the default lane when it has no parent swimlane.
            if (compilingIncludedWorkflow)
                return new PushStep(workflow, versionIdentifier);
            else
                return new UserEntryPoint(workflow, swimlaneRoles, startParameters.WorkflowVariableCollection, item.Configuration.IsStartableWithoutParameters || !startParameters.WorkflowVariableCollection.Any()).InLane(item.ParentSwimlane != null ? workflow.FindLane(item.ParentSwimlane.Identifier) : workflow.DefaultLane);
        }

        private static WorkflowStep ConvertEndStepItem(TerminateTaskItem item, Engine.Model.Workflow workflow, bool compilingIncludedWorkflow, IEnumerable<string> returnVariableNames)
        {
            // An included workflow ends with a pop step; null return names become an empty list.
            if (compilingIncludedWorkflow)
                return new PopStep(workflow, returnVariableNames ?? Enumerable.Empty<string>());
            
            else if(item.Configuration == null)
                return new EndStep(workflow, Enumerable.Empty<string>(), Guid.Empty, Guid.Empty, VariableMappingCollection.Empty());

            // A configured end step carries the linked workflow's version, identifier and start
            // mappings. Missing mappings become an empty mapping collection. Without a
            // configuration, empty Guids and no return names are passed.
            return new EndStep(workflow, 
                returnVariableNames, 
                item.Configuration.LinkedVersionIdentifier, 
                item.Configuration.LinkedWorkflowIdentifier, 
                item.Configuration.LinkedStartVariableMappings?.VariableMappingCollection ?? VariableMappingCollection.Empty());
        }

        private static WorkflowStep ConvertUserTaskItem(UserTaskItem item, WorkflowCompilationResult result, WorkflowItemsProvider itemsProvider, string connectorIdSubfix, List<WorkflowCompilationResult> subworkflows, IEnumerable<DataNode> dataSources)
        {
            // With no configuration there are no instructions, so the default layout below is
            // empty as well.
            var userStepConfigurationInstructions = item.Configuration != null ? item.Configuration.Instructions : Array.Empty<InstructionBase>();

            // Unspecified layout defaults to one instruction per layout row.
            var layoutRows = item.Configuration?.Layout ?? Enumerable.Range(0, userStepConfigurationInstructions.Length).Select(i => i.Yield());

            var allowReloading = item.Configuration?.AllowReloading ?? false;
            var allowAutoForward = item.Configuration?.AllowAutoForward ?? false;
            // The auto-forward delay defaults to Instant and is passed on as milliseconds.
            var autoForwardDelay = (item.Configuration?.AutoForwardDelay ?? AutoForwardDelay.Instant).ToMilliseconds();
            // User task templates use script version V1, while assignment and script steps below
            // use the latest version.
            var autoForwardCondition = new TemplateString(item.Configuration?.AutoForwardTemplate ?? string.Empty, FlowScriptVersion.V1);
            var preventUserBack = item.Configuration?.PreventUserBack ?? false;

            // Each instruction gets the index of the first layout row that contains its position.
            // For example, layout [[0,1],[2]] gives instructions 0 and 1 row 0, and instruction 2
            // row 1. A missing hide condition becomes an empty template.
            var iit = userStepConfigurationInstructions
                .Select((instruction, i) => UserInstructionConverter.ConvertAndSetTemplateInfo(instruction, layoutRows.FirstIndexWhere(r => r.Contains(i)), new TemplateString(instruction?.ConditionToHideTemplate ?? string.Empty, FlowScriptVersion.V1))).ToArray();

            // Subworkflows are found through inbound association arrows whose sink item is a
            // SubworkflowItem.
            foreach (var subWorkflow in item.InboundConnections.Select(c => c.Arrow).OfType<AssociationArrow>().Select(a => a.SinkItem).OfType<SubworkflowItem>())
            {
                // A null list or no match leaves subworkflow null, which makes
                // CompileSubworkflowItem compile it fresh.
                var subworkflow = subworkflows?.FirstOrDefault(x => x.SubworkflowId == subWorkflow.Configuration.SubworkflowIdentifier);
                CompileSubworkflowItem(subWorkflow, result, itemsProvider, connectorIdSubfix, subworkflow);
            }

            var iitNew = new List<InteractionItemTemplate>();
            var removed = 0;

            // Collapses each run of adjacent subtask list templates into one and moves the later
            // rows up by the number of templates merged away. For example, with templates [A, L1,
            // L2, L3, B] on rows 0 to 4, the merged list takes row 1 and B moves from row 4 to row
            // 2.
            for (var i = 0; i < iit.Length; i++)
            {
                if (iit[i] is SubTaskListItemTemplate)
                {
                    var subTaskTemplates = iit.Skip(i).TakeWhile(x => x is SubTaskListItemTemplate).Cast<SubTaskListItemTemplate>().SelectMany(x => x.SubTaskTemplates).ToList();
                    var listItemCount = iit.Skip(i).TakeWhile(x => x is SubTaskListItemTemplate).Count();
                    // The merged template's row comes from the loop index minus the rows removed
                    // so far, not from its own LayoutRow.
                    iitNew.Add(new SubTaskListItemTemplate(subTaskTemplates) { LayoutRow = i - removed });

                    // The skip and the row shift both use the number of list items consumed.
                    // For example, three adjacent list items give removed += 2 and i += 2.
                    removed = removed + listItemCount - 1;
                    i = i + listItemCount - 1;
                }
                else
                {
                    // Changes the converted template in place before it is added.
                    iit[i].LayoutRow = iit[i].LayoutRow - removed;
                    iitNew.Add(iit[i]);
                }
            }

            // The souvenir template stays null unless Show is explicitly true.
            UserStepSouvenirTemplate souvenirTemplate = null;
            if (item.Configuration?.SouvenirConfiguration?.Show == true)
            {
                var config = item.Configuration.SouvenirConfiguration;
                // A detail is dropped only when both its title and its value are empty.
                souvenirTemplate = new UserStepSouvenirTemplate(
                    config.Text.ToLocalizedTemplateString(),
                    config.Details.Where(d => !d.Title.IsAllEmptyText() || !d.Value.IsAllEmptyText())
                    .Select(d => new UserStepSouvenirBlurbTemplate(d.Title.ToLocalizedTemplateString(), d.Value.ToLocalizedTemplateString())));
            }

            // A pinned step receives only the templates, icon, background colour and data sources.
            // The reload, auto-forward, back-navigation and souvenir settings apply only to a
            // normal user step.
            if (item.Configuration != null && item.Configuration.IsPinned)
                return new PinnedStep(result.Workflow, iitNew.ToArray(), item.IconStringName, item.BackgroundColorIndex, dataSources);
            else
                return new UserStep(result.Workflow, dataSources, allowReloading, allowAutoForward, autoForwardDelay, autoForwardCondition, preventUserBack, souvenirTemplate, iitNew.ToArray());
        }

        private static AssignmentStep ConvertAssignmentItem(AssignmentItem item, Engine.Model.Workflow workflow, IEnumerable<DataNode> dataSources)
        {
            // Each assignment's expression becomes a template at the latest script version. An
            // empty assignment sequence is passed to Return as the fallback.
            return new AssignmentStep(workflow, item.Configuration.Return(c => c.Assignments.Select(a => new Assignment(a.TargetVariable, new TemplateString(a.Expression, FlowScriptContext.LatestVersion))), Enumerable.Empty<Assignment>()), dataSources);
        }

        private static ScriptStep ConvertScriptTaskItem(ScriptTaskItem item, Engine.Model.Workflow workflow, IEnumerable<DataNode> dataSources)
        {
            // A missing script becomes an empty string, and a missing target variable becomes "_".
            return new ScriptStep(workflow, item.Configuration?.Script ?? "", item.Configuration?.TargetVariableName ?? "_", FlowScriptContext.LatestVersion, dataSources);
        }

        private static DecisionStep ConvertDecisionTaskItem(Engine.Model.Workflow workflow, IEnumerable<DataNode> dataSources)
        {
            return new DecisionStep(workflow, dataSources);
        }

        private static AssertionStep ConvertAssertTaskItem(AssertTaskItem item, Engine.Model.Workflow workflow, IEnumerable<DataNode> dataSources)
        {
            // Without a configuration the assertion has an empty message and RuleSet.No. Otherwise
            // the configured rules are turned into one flow script expression.
            return item.Configuration == null? new AssertionStep(LocalizedTemplateString.Empty, RuleSet.No, workflow, dataSources) : new AssertionStep(item.Configuration.ErrorMessage.ToLocalizedTemplateString(), new RuleSet(item.Configuration.Rules.ToFlowScriptExpression()), workflow, dataSources);
        }

        private static WorkflowStep ConvertTableItem(TableItem item, Engine.Model.Workflow workflow, IEnumerable<DataNode> dataSources)
        {
            // A table item without a configuration compiles to an assignment step with no
            // assignments instead of a table step.
            return item.Configuration == null ? new AssignmentStep(workflow, Enumerable.Empty<Assignment>(), dataSources) : new TableStep(workflow, item.Configuration.ToTrinket(), item.Configuration.Target, dataSources);
        }

        private static WorkflowStep ConvertCheckpointItem(CheckpointItem item, Engine.Model.Workflow workflow, IEnumerable<DataNode> dataSources)
        {
            // A null configuration short-circuits both the title and the text chain, and each
            // falls back to an empty localized template.
            return new CheckpointStep(workflow, item.Configuration?.Title.ToLocalizedTemplateString() ?? LocalizedTemplateString.Empty, item.Configuration?.Text.ToLocalizedTemplateString() ?? LocalizedTemplateString.Empty, dataSources);
        }

        private static WorkflowStep ConvertJoinTaskItem(JoinTaskItem item, Engine.Model.Workflow workflow)
        {
            // Join, split and decision steps need nothing from the item beyond the workflow.
            return new JoinStep(workflow);
        }

        private static WorkflowStep ConvertLogPointItem(LogPointItem item, Engine.Model.Workflow workflow, IEnumerable<DataNode> dataSources)
        {
            // The name is null when there is no configuration. The logged variables then fall back
            // to an empty usage list through Return.
            return new LogPointStep(workflow, item.Configuration?.Name, item.Configuration.Return(c => c.Variables.Select(v => v.VariableUsage), Enumerable.Empty<VariableUsage>()), dataSources);
        }

        private static WorkflowStep ConvertEventItem(EventItem item, Engine.Model.Workflow workflow)
        {
            // An unconfigured event becomes an assignment step with no assignments. Its data
            // sources are also empty and are not taken from the caller.
            if (item.Configuration == null)
            {
                return new AssignmentStep(workflow, Enumerable.Empty<Assignment>(), Enumerable.Empty<DataNode>());
            }

            // A missing filter becomes an empty expression.
            var filter = new FlowScriptExpression(item.Configuration.Filter ?? string.Empty);
            var eventTriggerConfiguration = ToEventTriggerConfiguration(item.Configuration, filter);

            return new EventStep(workflow, eventTriggerConfiguration);
        }

        private static EventTriggerConfiguration ToEventTriggerConfiguration(EventConfiguration configuration, FlowScriptExpression filter)
        {
            // Only Btle, Timer and Scanner types are mapped; any other type throws the sanity
            // exception below.
            if (configuration.Type == EventConfigurationType.Btle)
            {
                return new EventTriggerConfiguration(configuration.TargetVariableName, filter, ConvertBtleConfiguration(configuration.BtleConfiguration));
            }
            else if (configuration.Type == EventConfigurationType.Timer)
            {
                return new EventTriggerConfiguration(configuration.TargetVariableName, filter, ConvertTimerConfiguration(configuration.TimerConfiguration));
            }
            else if (configuration.Type == EventConfigurationType.Scanner)
            {
                return new EventTriggerConfiguration(configuration.TargetVariableName, filter, ConvertScannerConfiguration(configuration.ScannerConfiguration));
            }

            throw new ProgrammerSanityException("Configuration of event trigger has not been implemented");
        }

        private static BtleTriggerConfiguration ConvertBtleConfiguration(BtleEventConfiguration input)
        {
            // Both UUID strings go through Guid.Parse, so a malformed value throws
            // FormatException. Match maps the data type cases, in the order given, to the trigger
            // data types of the same name.
            return new BtleTriggerConfiguration(Guid.Parse(input.ServiceUuid), Guid.Parse(input.CharacteristicUuid), input.DataType.Match(() => BtleTriggerDataType.Auto, () => BtleTriggerDataType.String, () => BtleTriggerDataType.StringList, () => BtleTriggerDataType.Json, () => BtleTriggerDataType.UInt16, () => BtleTriggerDataType.UInt32, () => BtleTriggerDataType.Int16, () => BtleTriggerDataType.Int32, () => BtleTriggerDataType.Binary));
        }

        private static TimerTriggerConfiguration ConvertTimerConfiguration(TimerEventConfiguration input)
        {
            // The interval string is parsed as a TimeSpan, so "00:01:30" gives 90000 milliseconds.
            // An unparsable string throws FormatException.
            return new TimerTriggerConfiguration(TimeSpan.Parse(input.TimeSpan).TotalMilliseconds);
        }

        private static ScannerTriggerConfiguration ConvertScannerConfiguration(ScannerEventConfiguration input)
        {
            // Nothing is read from the scanner configuration; the trigger configuration is always
            // created empty.
            return new ScannerTriggerConfiguration();
        }

        private static WorkflowStep ConvertSplitTaskItem(Engine.Model.Workflow workflow)
        {
            // Like join, the split step is built from the workflow alone.
            return new SplitStep(workflow);
        }
    }
}
