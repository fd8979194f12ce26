/*
 * Turns a portal workflow description into a committed server object in four dependent steps on
 * the workflow admin server. It saves the object's metadata, creates the object's first version,
 * stores the template-generated version data under that version's identifier, and commits it. The
 * object identifier is generated before MeasureAsync is called, and it is the value the returned
 * task yields. Every await uses ConfigureAwait(false).
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Portal;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Flow.Server.Services.Portal;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Services.Portal.Templates;

namespace ElbeRix.Flow.Server.Helpers
{
    public static class PortalHelpers
    {
        public static Task<Guid> CreateServerObject(ServerSitting sitting, SharedPortalWorkflow workflowModel, IWorkflowAdminServer<ServerSitting> workflowAdminServer)
        {
            // Created up front so the same id serves the object, its version and the return value.
            var serverObjectIdentifier = Guid.NewGuid();

            return Framework.Diagnostic.RootTimeMeasurement.MeasureAsync(async m =>
            {
                #region Get Workflow Input Type

                SharedPredefinedWorkflowInput inputType = SharedPredefinedWorkflowInput.None;
                // DataSource templates take workflow properties as input and the
                // paging-and-filtering template takes a data source. Every other template keeps
                // None.
                switch (workflowModel.WorkflowTemplate)
                {
                    case SharedPortalWorkflowTemplate.DataSource:
                        inputType = SharedPredefinedWorkflowInput.WorkflowProperties;
                        break;
                    case SharedPortalWorkflowTemplate.DataSourceWithPagingAndFiltering:
                        inputType = SharedPredefinedWorkflowInput.DataSource;
                        break;
                }

                #endregion Get Workflow Input Type

                #region Get Workflow Output Type

                // The output type is always NotDefined here, whatever the template.
                SharedWorkflowOutputType outputType = SharedWorkflowOutputType.NotDefined;

                #endregion Get Workflow Output Type

                #region Create Server Object

                await workflowAdminServer.SaveServerObject(
                    sitting,
                    new SharedFlowServerObject
                    {
                        CurrentEditor = sitting.Session.Login,
                        Identifier = serverObjectIdentifier,
                        MetaData = new SharedFlowServerObjectMetaData
                        {
                            Name = workflowModel.Name,
                            Type = workflowModel.WorkflowType,
                            PredefinedWorkflowInput = inputType,
                            WorkflowOutputType = outputType
                        }
                    }).ConfigureAwait(false);

                #endregion Create Server Object

                #region Create Server Object Version

                // Must run after SaveServerObject, because it versions the object just saved. Its
                // result supplies the VersionIdentifier used by the next two steps.
                var serverObjectVersionResult = await workflowAdminServer.CreateServerObjectVersion(
                    sitting,
                    serverObjectIdentifier,
                    Guid.Empty,
                    Guid.Empty,
                    true).ConfigureAwait(false);

                #endregion Create Server Object Version

                #region Save Server Object Version Data

                var versionData = new SharedFlowServerVersionData();

                // Each template class renders the workflow as text through ToString. A template
                // outside these three cases leaves Data at its default.
                switch (workflowModel.WorkflowTemplate)
                {
                    case SharedPortalWorkflowTemplate.CreateReadUpdateDelete:
                        versionData.Data = new CrudWorkflowTemplate(workflowModel).ToString();
                        break;
                    case SharedPortalWorkflowTemplate.DataSource:
                        versionData.Data = new DataSourceWorkflowTemplate(workflowModel).ToString();
                        break;
                    case SharedPortalWorkflowTemplate.DataSourceWithPagingAndFiltering:
                        versionData.Data = new DataSourceWorkflowWithPagingAndFilteringTemplate(workflowModel).ToString();
                        break;
                }

                versionData.VersionIdentifier = serverObjectVersionResult.Result.VersionIdentifier;

                // Saved before committing, so the commit covers the generated data.
                await workflowAdminServer.SaveServerObjectVersionData(sitting, versionData).ConfigureAwait(false);

                #endregion Save Server Object Version Data

                #region Commit Server Object Version

                // Last step; the identifier is returned only after the commit completes.
                await workflowAdminServer.CommitServerObjectVersion(sitting,
                    serverObjectVersionResult.Result.VersionIdentifier,
                    "Created from portal").ConfigureAwait(false);

                #endregion Commit Server Object Version

                return serverObjectIdentifier;
            });
        }
    }
}
