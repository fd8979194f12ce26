/*
 * Compiles a stored workflow version that is not open in the designer and publishes it to the
 * server. CompileAndPublishUnopenVersion loads and deserializes the version, gives every item an
 * offscreen canvas provider, and collects the workflows it depends on. It then reloads connectors
 * for the owning application package and runs the workflow analysis, stopping with false on
 * blocking problems. Next it compiles for runtime and derives the start roles, suitcase versions
 * and lane flags from the items. Publish packs the compiled workflow and its connector tasks,
 * builds the shared header and sends it through the presenter under a progress dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Designer.Analysis;
using ElbeRix.Flow.Designer.Compilation;
using ElbeRix.Flow.Designer.Dependency;
using ElbeRix.Flow.Designer.Interfaces;
using ElbeRix.Flow.Designer.Presenter;
using Elberix.Flow.Studio.Common;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Designer.Presenter.Interfaces;
using ElbeRix.Flow.Client;
using ElbeRix.Flow.Designer.Canvas.CanvasProviders;
using ElbeRix.Flow.Designer.Canvas.Items;
using ElbeRix.Flow.Designer.Canvas.Swimlanes;
using ElbeRix.Flow.Designer.CanvasItems;

namespace ElbeRix.Flow.Designer.Helpers;

public class PublishHelper : BaseHelper, IPublishService
{
    /// <summary>
    /// Supplies the connector provider for the application package that owns the published object.
    /// </summary>
    private readonly IApplicationPackageService applicationPackageService;
    private readonly IDependencyCalculator dependencyCalculator;

    /// <summary>
    /// Creates a new PublishHelper.
    /// </summary>
    /// <param name="applicationPackageService">Service for fetching connectors.</param>
    /// <param name="progressService">Service for showing progress modal dialogs.</param>
    /// <param name="presenter">Presenter for core operations that doesn't require an open model.</param>
    public PublishHelper(IApplicationPackageService applicationPackageService, IProgressService progressService, CoreOperationBasePresenter presenter) : base(progressService, presenter)
    {
        this.applicationPackageService = applicationPackageService;
        // Built with the same presenter as the base helper; it gathers the version dependencies of
        // image items before analysis.
        dependencyCalculator = new DependencyCalculator(presenter, new WorkflowSerializerWrapper(), new CanvasItemDependencyCalculator());
    }

    /// <summary>
    /// Compile and publish a version which is not opened in the designer.
    /// </summary>
    /// <param name="name"></param>
    /// <param name="objectIdentifier"></param>
    /// <param name="versionIdentifier"></param>
    /// <param name="doPublish"></param>
    /// <param name="reloadServerObjects"></param>
    public async Task<bool> CompileAndPublishUnopenVersion(string name, Guid objectIdentifier, Guid versionIdentifier, bool doPublish = true, bool reloadServerObjects = true)
    {
        // The version data is fetched under the progress dialog. Swimlanes and items are then read
        // out of the deserialized container, so the container must come first.
        var data = await progressService.ExecuteWithProgress(presenter.GetVersionDataAsync(versionIdentifier));
        var container = ModelSerializer.DeserializeContainer(data);
        var swimlanes = ModelSerializer.DeserializeSwimlanes(container);
        // Materialized so every canvas provider below shares one list and the repeated OfType
        // queries do not deserialize again.
        var items = ModelSerializer.DeserializeItems(container).ToList();

        foreach (var item in items)
        {
            // Each item gets its own offscreen provider over the shared swimlanes and item list.
            // System-type workflows use Seed swimlane mode, and every other type uses None.
            item.SetCanvasProvider(new OffscreenCanvasProvider(swimlanes, items, null, container.Header.Properties.Type == ServerObjectType.System ? SwimlaneMode.Seed : SwimlaneMode.None));
        }

        //Get initial step
        if (!items.OfType<InitialStepItem>().Any())
        {
            throw new InvalidOperationException("Workflow is missing inital step.");
        }
        // Only the first initial step is used if several exist.
        var initialStepItem = items.OfType<InitialStepItem>().First();
        var workflowItemsProvider = new WorkflowItemsProvider();
        // A non-null result ends the method with false, without compiling or publishing.
        var analyzeResult = await workflowItemsProvider.AddDependingWorkflowsFromItems(items.OfType<ImageItem>(), presenter);
        if (analyzeResult is not null)
        {
            return false;
        }

        // Falls back to Guid.Empty when no server object is known for the identifier.
        var appPkgId = applicationPackageService.ApplicationPackagePresenter.GetServerObjectOrNull(objectIdentifier)?.ApplicationPackageId ?? Guid.Empty;
        var connectorProvider = applicationPackageService.GetConnectorProvider(appPkgId);
        // The connector reload runs on the thread pool, so the caller's thread is not blocked
        // while it is awaited.
        await Task.Run(() => connectorProvider.ReloadConnectors(false, false));
        var dependencies = await dependencyCalculator.GetDependencies(items.OfType<ImageItem>().ToList(), true);
        var analysisContextFactory = new VersionDependencyAnalysisContextFactory(new VersionInformationPresenter(presenter.AdminSession));
        // The dependencies become version contexts, which are passed into the analysis below.
        var versionDependencyContextWithVersions = await analysisContextFactory.CreateVersionContexts(dependencies);

        var analysisContext = await WorkflowAnalysis.MakeAnalysis(initialStepItem, connectorProvider, container.Header.Properties.Type, container.Header.PublicVariables, workflowItemsProvider, swimlanes, container.Header, versionDependencyContextWithVersions, false);
        var problemReport = await analysisContext.CreateProblemsReport();
        // Only problems that block the runtime compilation target stop the method here.
        if (problemReport.BlockCompilation(WorkflowCompilationTarget.Runtime))
        {
            return false;
        }

        // Only public variables with a non-null SourcePath are passed to the compiler.
        var result = WorkflowCompiler.CompileForRuntime(name, presenter.GetLanguages(), objectIdentifier, versionIdentifier, initialStepItem, workflowItemsProvider, container.Header.PublicVariables.Where(v => v.SourcePath != null), container.Header.OutputVariableNames, container.Header.Properties.PreventUserGoBack, container.Header.Properties.PreventUserToPause);
        // Takes the roles of each swimlane that has non-null Roles and contains at least one item
        // able to start the workflow, without duplicates. For example, lanes with roles {a,b} and
        // {b}, each holding a start-capable item, give [a,b].
        var workflowRolesWhichCanStart = swimlanes.Where(s => s.ContainedItems(items.OfType<BoundedItem>()).Any(bi => bi.CanStartWorkflow) && s.Roles is not null).SelectMany(s => s.Roles).Distinct().ToList();
        // Suitcases without a configuration or with an empty version identifier are skipped, and
        // duplicate identifiers are kept.
        var suitcaseVersionIdentifiers = items.OfType<SuitcaseItem>().Where(i => i.Configuration is not null && i.Configuration.VersionIdentifier != Guid.Empty).Select(i => i.Configuration.VersionIdentifier).ToList();
        // The swimlanes check short-circuits, so ParentSwimlane is read only when swimlanes exist;
        // otherwise both lane flags are false.
        var containsOfflineStep = swimlanes.Any() && initialStepItem.ParentSwimlane.IsOfflineSwimlane();
        var containsMachineStep = swimlanes.Any() && initialStepItem.ParentSwimlane.IsMachineSwimlane();
        // With doPublish false, a successful compile returns true. An initial step without
        // configuration counts as startable without parameters.
        return !doPublish || await Publish(objectIdentifier, versionIdentifier, result, workflowRolesWhichCanStart, swimlanes.Any(), initialStepItem.Configuration?.IsStartableWithoutParameters ?? true, suitcaseVersionIdentifiers, containsOfflineStep, containsMachineStep, container.Header, reloadServerObjects);
    }

    /// <summary>
    /// Publishes an already compiled workflow and returns the presenter's publish result.
    /// </summary>
    public async Task<bool> Publish(Guid objectIdentifier, Guid versionIdentifier, WorkflowCompilationResult result, List<string> rolesWhichCanStartWorkflow, bool hasSwimlanes, bool canBeStartedIndependently, List<Guid> suitcaseVersionIdentifiers, bool startsInOfflineLane, bool startsInMachineLane, Data.WorkflowHeader workflowHeader, bool reloadServerObjects)
    {
        var packingKit = presenter.ClientContext;
        // The workflow and its connector tasks are packed separately and sent as two payloads.
        var executionData = await packingKit.PackAndWrite(result.Workflow);
        var connectorData = await packingKit.PackAndWrite(result.ConnectorTasks);

        var applicationPackageId = Guid.Empty;

        // The application package id comes from this version's server object and stays Guid.Empty
        // when none is found.
        var design = await presenter.GetServerObjectFromVersionIdentifier(versionIdentifier);

        if (design is not null)
        {
            applicationPackageId = design.ApplicationPackageId;
        }

        // Start and output variables are turned into schemas, and both the runtime and the seed
        // connector instances are included.
        var header = new SharedDesignerWorkflowHeader(objectIdentifier, versionIdentifier, result.SeedWorkflowVersion ?? Guid.Empty, result.SeedKeyName, rolesWhichCanStartWorkflow, hasSwimlanes, canBeStartedIndependently, suitcaseVersionIdentifiers, startsInOfflineLane, startsInMachineLane, result.Workflow.WorkflowName, VariableSchema.Create(workflowHeader.StartParameters.WorkflowVariableCollection), VariableSchema.Create(workflowHeader.OutputVariableCollection.WorkflowVariableCollection), workflowHeader.PredefinedWorkflowInput, workflowHeader.WorkflowOutputType, workflowHeader.UseSQLiteTables, applicationPackageId, result.RunTimeConnectorInstances.GetInstances(), result.SeedConnectorInstances.GetInstances());

        return await progressService.ExecuteWithProgress(presenter.PublishAsync(header, executionData, connectorData, reloadServerObjects));
    }
}
