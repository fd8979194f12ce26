/*
 * Pushes a new version of a referenced object into the workflows that include it, and loads server
 * data into a workflow editor. Propagation reuses or starts a draft version of the including
 * object and deserializes it. It then collects the items nested in subworkflows and repoints each
 * included-workflow or suitcase item that points at that object. If any item changed, the draft is
 * saved with recomputed dependencies, and the update recurses into each superior object before a
 * draft started here is committed; otherwise such a draft is reverted. The editor methods rebuild
 * a WorkflowModelControl canvas from serialized content, or as a blank workflow carrying raw
 * source code.
 */
using ElbeRix.Flow.Designer.Canvas.CanvasProviders;
using ElbeRix.Flow.Designer.Canvas.Items;
using ElbeRix.Flow.Designer.Canvas.Swimlanes;
using ElbeRix.Flow.Designer.Canvas.Swimlanes.Phases;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Controls.WorkflowModel;
using ElbeRix.Flow.Designer.Data;
using ElbeRix.Flow.Designer.Dependency;
using ElbeRix.Flow.Designer.StepConfiguration;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Designer.Presenter;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Framework.Localization;
using Elberix.Flow.Studio.Common;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC.Administration;

using ElbeRix.Framework.DotNet.Log;
namespace ElbeRix.Flow.Designer.Helpers
{
    class UpdateHelper : BaseHelper
    {
        /// <summary>
        /// Computes the direct version dependencies of the adjusted items when a version is saved.
        /// </summary>
        private readonly ICanvasItemDependencyCalculator canvasItemDependencyCalculator;

        public UpdateHelper(ProgressService progressService, WorkflowDocumentPresenter presenter) : base(progressService, presenter)
        {
            canvasItemDependencyCalculator = new CanvasItemDependencyCalculator();
        }

        /// <summary>
        /// Casts the base presenter back to the concrete type the constructor received, for the
        /// version-management calls below.
        /// </summary>
        private WorkflowDocumentPresenter WorkflowDocumentPresenter => (WorkflowDocumentPresenter)(object)presenter;

        /// <summary>
        /// Returns false only when no draft exists and starting one yields an empty identifier.
        /// Otherwise it returns true, even when no item referred to referencedObjectIdentifier.
        /// newContainer supplies the output variables and start parameters copied into the updated
        /// items.
        /// </summary>
        public async Task<bool> UpdateAllIncludedWorkflowReferencesToVersion(Guid objectIdentifierToUpdate, Guid referencedObjectIdentifier, Guid versionIdentifier, Container newContainer)
        {
            bool startedNewVersion = false;
            // An existing draft is reused and left uncommitted; only a draft started by this call
            // is committed or reverted here.
            Guid createdVersionIdentifier = presenter.GetCreatedVersionIdentifier(objectIdentifierToUpdate);
            if (createdVersionIdentifier == Guid.Empty)
            {
                startedNewVersion = true;
                createdVersionIdentifier = await progressService.ExecuteWithProgress(WorkflowDocumentPresenter.StartNewVersionFromLatestAsync(objectIdentifierToUpdate));
            }

            if (createdVersionIdentifier == Guid.Empty)
            {
                // user canceled new version creation
                return false;
            }

            string serverData = await progressService.ExecuteWithProgress(WorkflowDocumentPresenter.GetVersionDataAsync(createdVersionIdentifier));
            Container container = ModelSerializer.DeserializeContainer(serverData);
            List<Swimlane> swimlanes = ModelSerializer.DeserializeSwimlanes(container);
            List<SwimlanePhase> swimlanesPhases = ModelSerializer.DeserializeSwimLanePhases(container);
            List<CanvasItem> items = ModelSerializer.DeserializeItems(container).ToList();
            // Inclusions are laid out in process-step mode and all other object types in work-plan
            // mode; the items are attached to an offscreen provider because this version is
            // processed without an editor canvas.
            OffscreenCanvasProvider canvasProvider = new(swimlanes, items, null, container.Header.Properties.Type == ServerObjectType.Inclusion ? SwimlaneMode.ProcessStep : SwimlaneMode.WorkPlan);

            foreach (CanvasItem item in items)
            {
                item.SetCanvasProvider(canvasProvider);
            }

            var allItems = new List<CanvasItem>(items);
            // Nested subworkflow items are added so their references are updated too. Only the
            // top-level list is saved later, but the nested items are the same objects held in the
            // subworkflows' configurations.
            allItems.AddRange(FindSubTaskItems(allItems));

            if (await UpdateItemDependencies(referencedObjectIdentifier, versionIdentifier, newContainer, allItems))
            {
                await SaveAdjustedItems(items, container, swimlanes, swimlanesPhases, createdVersionIdentifier);

                // Each object above this one is repointed to the version just adjusted, with this
                // version's container as the source of its variables. The recursion stops at
                // objects with no superiors or no matching items.
                Guid[] objectIdentifierToUpdateSuperiorObjects = WorkflowDocumentPresenter.GetSuperiorObjectIdentifiers(objectIdentifierToUpdate).ToArray();

                foreach (Guid identifier in objectIdentifierToUpdateSuperiorObjects)
                {
                    await UpdateAllIncludedWorkflowReferencesToVersion(identifier, objectIdentifierToUpdate, createdVersionIdentifier, container);
                }

                // Committing happens only after all superiors were updated, and only for a draft
                // this call started.
                if (startedNewVersion)
                {
                    await progressService.ExecuteWithProgress(WorkflowDocumentPresenter.CommitCurrentVersionAsync(createdVersionIdentifier,
                        "Auto updated version dependencies."));
                }
            }
            else if (startedNewVersion)
            {
                // Nothing referred to the object, so a draft started here is discarded rather than
                // committed unchanged.
                await progressService.ExecuteWithProgress(WorkflowDocumentPresenter.RevertCurrentVersionAsync(objectIdentifierToUpdate, createdVersionIdentifier, false));
            }

            return true;
        }

        /// <summary>
        /// Checks every filtered item without stopping at the first match, so all references to the
        /// object are repointed; it returns true if at least one was.
        /// </summary>
        private async Task<bool> UpdateItemDependencies(Guid referencedObjectIdentifier,
                                                        Guid versionIdentifier,
                                                        Container newContainer,
                                                        List<CanvasItem> items)
        {
            var updateSuperiorWorkflows = false;

            IEnumerable<IncludedWorkflowItem> includedWorkflowItems =
                items.OfType<IncludedWorkflowItem>()
                    .Where(x => x.Configuration != null && x.Configuration.VersionIdentifier != Guid.Empty);
            foreach (IncludedWorkflowItem includedWorkflowItem in includedWorkflowItems)
            {
                if (await UpdateIncludedWorkflowItem(referencedObjectIdentifier, versionIdentifier, newContainer, includedWorkflowItem))
                {
                    updateSuperiorWorkflows = true;
                }
            }

            IEnumerable<SuitcaseItem> suitcaseItems =
                items.OfType<SuitcaseItem>()
                    .Where(x => x.Configuration != null && x.Configuration.VersionIdentifier != Guid.Empty);
            foreach (SuitcaseItem suitcaseItem in suitcaseItems)
            {
                if (await UpdateSuitcaseItem(referencedObjectIdentifier, versionIdentifier, newContainer, suitcaseItem))
                {
                    updateSuperiorWorkflows = true;
                }
            }

            return updateSuperiorWorkflows;
        }

        /// <summary>
        /// Recursively collects the items of every subworkflow that has configured items, with
        /// direct children first and deeper levels after. For example, subworkflow A holding x and
        /// subworkflow B, with B holding y, yields x, B, y. Each level's items get their own
        /// offscreen provider with no swimlanes and the subworkflow's swimlane mode.
        /// </summary>
        private static IEnumerable<CanvasItem> FindSubTaskItems(List<CanvasItem> items)
        {
            var allItems = new List<CanvasItem>();
            
            List<SubworkflowItem> subworkflowItems = items.OfType<SubworkflowItem>().Where(i => i.Configuration?.Items != null).ToList();
            foreach (SubworkflowItem subworkflow in subworkflowItems)
            {
                var canvasProvider = new OffscreenCanvasProvider(new List<Swimlane>(), subworkflow.Configuration.Items, subworkflow.SwimlaneMode);
                foreach (CanvasItem item in subworkflow.Configuration.Items)
                {
                    item.SetCanvasProvider(canvasProvider);
                }
            }

            allItems.AddRange(subworkflowItems.SelectMany(i => i.Configuration.Items));
            allItems.AddRange(subworkflowItems.SelectMany(i => FindSubTaskItems(i.Configuration.Items)));

            return allItems;
        }


        /// <summary>
        /// Only deserialization is moved into Task.Run under the progress service; the control
        /// updates all follow the await.
        /// </summary>
        public async Task UpdateContentInEditor(WorkflowModelControl editor, string serverData, bool isDirty = false)
        {
            editor.ObjectCanvas.IsRevisionAware = false;

            List<CanvasItem> items = new List<CanvasItem>();
            WorkflowHeader headerData = new WorkflowHeader();
            List<Swimlane> swimlanes = new List<Swimlane>();
            List<SwimlanePhase> swimlanesPhases = new List<SwimlanePhase>();

            Task task = Task.Run(() =>
            {
                // Empty data skips deserialization and keeps the freshly constructed header and
                // empty lists.
                if (string.IsNullOrEmpty(serverData))
                {
                    return;
                }

                try
                {
                    Container container = ModelSerializer.DeserializeContainer(serverData);
                    headerData = ModelSerializer.GetHeaderFromContainer(container);
                    items = ModelSerializer.DeserializeItems(container).ToList();
                    swimlanes = ModelSerializer.DeserializeSwimlanes(container);
                    swimlanesPhases = ModelSerializer.DeserializeSwimLanePhases(container);
                }
                catch (InvalidOperationException ioe)
                {
                    // Only InvalidOperationException is logged and swallowed here; other
                    // exceptions surface from the awaited task.
                    Logger.Log("CreateTabToServerObject failed! Invalid operation exception {0}", ioe.Message);
                }
            });

            await progressService.ExecuteWithProgress(task);

            // do not proceed if something went wrong with the serialization
            if (headerData.LanguageCodes == null)
            {
                return;
            }

            editor.SuspendLayout();

            // setup swimlanes
            editor.SetupSwimlanes(swimlanes);

            // A new phase container replaces any previous one before the deserialized phases are
            // added.
            editor.ObjectCanvas.SwimlanePhaseContainer = new SwimlanePhaseContainer(editor.ObjectCanvas);
            foreach (SwimlanePhase swimlanePhase in swimlanesPhases)
            {
                editor.ObjectCanvas.SwimlanePhaseContainer.AddSwimlanePhase(swimlanePhase);
            }

            // load items from store
            editor.WorkflowHeader = headerData;
            // Swimlanes are shown only for Workflow objects.
            editor.ObjectCanvas.EnableSwimlanes = headerData.Properties.Type == ServerObjectType.Workflow;
            editor.Languages = presenter.GetLanguages().Select(l => Language.GetLanguage(l.Code)).ToArray();
            // AutoAlign is switched off while the canvas is cleared and refilled, and its previous
            // value is restored afterwards.
            var retVal = editor.ObjectCanvas.AutoAlign;
            editor.ObjectCanvas.AutoAlign = false;
            editor.ObjectCanvas.Clear();
            editor.ObjectCanvas.Add(items, false);
            editor.RefreshSwimlaneCrossings();
            editor.ObjectCanvas.AutoAlign = retVal;
            editor.ObjectCanvas.IsRevisionAware = true;
            editor.ResumeLayout();
            // Assigned after loading, so the caller's flag overrides whatever the load left in
            // IsDirty.
            editor.IsDirty = isDirty;

        }

        /// <summary>
        /// Shows raw source code on a blank workflow. The canvas holds only an initial step, 48 by
        /// 48 and centred at the origin, without swimlanes, under a header with new random
        /// identifiers and an empty title.
        /// </summary>
        public void UpdateRawSourceCodeInEditor(WorkflowModelControl editor, WorkflowEditorTag tag, string serverData, bool isDirty = false)
        {
            var initialStepModel = new InitialStepItem
            {
                Size = new SizeF(48f, 48f),
                Center = new PointF(0f, 0f),
                Tag = new InitialStepConfiguration()
            };

            editor.ObjectCanvas.IsRevisionAware = false;

            editor.SuspendLayout();

            // setup swimlanes
            editor.SetupSwimlanes(new List<Swimlane>());

            // load information to editor
            editor.WorkflowHeader = new WorkflowHeader()
            {
                VersionId = Guid.NewGuid(),
                Id = Guid.NewGuid().ToString(),
                Properties = new WorkflowProperties()
                { 
                    Type = ServerObjectType.Workflow,
                    IconStringName = string.Empty,
                    Title = new DesignerLocalizedString()
                }
            };
            editor.Languages = presenter.GetLanguages().Select(l => Language.GetLanguage(l.Code)).ToArray();
            editor.ObjectCanvas.AutoAlign = false;
            editor.ObjectCanvas.Clear();
            editor.ObjectCanvas.Add(initialStepModel, false);
            editor.ObjectCanvas.IsRevisionAware = true;
            editor.ResumeLayout();
            editor.LoadSourceCode(serverData);

            editor.IsDirty = isDirty;
        }

        /// <summary>
        /// Direct dependent versions come from the calculator, and the presenter expands them to
        /// all dependent versions. Both lists are stored with the serialized items under the
        /// draft's identifier. The original container header is reused unchanged.
        /// </summary>
        private async Task SaveAdjustedItems(List<CanvasItem> items, Container container, List<Swimlane> swimlanes, List<SwimlanePhase> swimlanesPhases, Guid createdVersionIdentifier)
        {
            IEnumerable<Guid> firstLevelDependencies = canvasItemDependencyCalculator.GetDirectDependentVersions(items);
            IEnumerable<Guid> allDependentIdentifiers = await presenter.GetAllVersionDependenciesAsync(firstLevelDependencies);

            SharedFlowServerVersionData versionDataToBeSaved = new SharedFlowServerVersionData
            {
                Data = ModelSerializer.SerializeCore(items, container.Header, swimlanes, swimlanesPhases),
                VersionDependencies = allDependentIdentifiers.ToList(),
                DirectDependenciesOrNull = firstLevelDependencies.ToList(),
                VersionIdentifier = createdVersionIdentifier
            };

            await progressService.ExecuteWithProgress(WorkflowDocumentPresenter.SaveVersionContentAsync(versionDataToBeSaved));
        }

        private async Task<bool> UpdateIncludedWorkflowItem(Guid referencedObjectIdentifier,
                                                                     Guid versionIdentifier,
                                                                     Container newContainer,
                                                                     IncludedWorkflowItem item)
        {
            if (item.Configuration == null)
            {
                return false;
            }

            // The item stores only a version identifier, so it is mapped to its object to tell
            // whether this item refers to the referenced object.
            Guid includedServerObject = await presenter.GetObjectIdentifierAsync(item.Configuration.VersionIdentifier);
            if (includedServerObject == Guid.Empty || includedServerObject != referencedObjectIdentifier)
            {
                return false;
            }

            // The item takes over the output variables and start parameters of the version it now
            // points to, together with that version's identifier and description.
            item.Configuration.OutputVariableCollection = newContainer.Header.OutputVariableCollection;
            item.Configuration.StartParameters = newContainer.Header.StartParameters;
            item.Configuration.VersionIdentifier = versionIdentifier;
            item.Configuration.Tooltip = await WorkflowDocumentPresenter.GetVersionInformationAsync(versionIdentifier);
            
            return true;
        }

        private async Task<bool> UpdateSuitcaseItem(Guid referencedObjectIdentifier,
                                                             Guid versionIdentifier,
                                                             Container newContainer,
                                                             SuitcaseItem item)
        {
            if (item.Configuration == null)
            {
                return false;
            }

            Guid suitcaseIdentifier = await presenter.GetObjectIdentifierAsync(item.Configuration.VersionIdentifier);
            if (suitcaseIdentifier == Guid.Empty || suitcaseIdentifier != referencedObjectIdentifier)
            {
                return false;
            }

            // Same as for included workflows, except that suitcases take over only the output
            // variables and no start parameters.
            item.Configuration.OutputVariableCollection = newContainer.Header.OutputVariableCollection;
            item.Configuration.VersionIdentifier = versionIdentifier;
            item.Configuration.Tooltip = await WorkflowDocumentPresenter.GetVersionInformationAsync(versionIdentifier);
            
            return true;
        }
    }
}
