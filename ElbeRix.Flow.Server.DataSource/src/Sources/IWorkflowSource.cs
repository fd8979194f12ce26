/*
 * Declares storage for designer workflow headers, workflow publications and the per-version
 * serialized workflow and connector-task text. The nullable returns of the single lookups mark an
 * entry that is not found. The serialized text is read and written asynchronously through
 * ValueTask, keyed by the workflow version id. CrudDataSource provides it as WorkflowSource, built
 * on the shared document store.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Administration.Branding;
using ElbeRix.Flow.Communication.DC.MenuConfiguration;
using ElbeRix.Flow.Communication.DC.Monitoring;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Communication.DC.WorkflowSubscription;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.DC.ApplicationPackage;

namespace ElbeRix.Flow.Server.DataSource.Sources
{
    /// <summary>
    /// Workflow headers (by version and by identity), publications, and the serialized workflow and
    /// connector task data of each version.
    /// </summary>
    public interface IWorkflowSource
    {
        List<SharedDesignerWorkflowHeader> GetSharedWorkflowHeaders();
        SharedDesignerWorkflowHeader? GetSharedWorkflowHeaderByVersionOrNull(Guid version);
        SharedDesignerWorkflowHeader? GetSharedWorkflowHeaderByIdentityOrNull(Guid identity);
        ServerWorkflowPublication? GetWorkflowPublicationByVersionOrNull(Guid version);
        void InsertOrReplaceWorkflowHeader(SharedDesignerWorkflowHeader sharedWorkflowHeader);
        void DeleteWorkflowHeader(Guid versionIdentifier);
        void InsertOrReplaceWorkflowPublication(ServerWorkflowPublication workflowPublication);
        ValueTask SaveSerializedWorkflowData(Guid workflowVersionId, string serializedWorkflow);
        ValueTask SaveSerializedConnectorTasks(Guid workflowVersionId, string serializedConnectorTasks);
        /// <summary>
        /// The serialized workflow and connector tasks are plain strings; these readers return a
        /// nullable string.
        /// </summary>
        ValueTask<string?> GetSerializedWorkflowDataOrNull(Guid workflowVersionId);
        ValueTask<string?> GetSerializedConnectorTasksOrNull(Guid workflowVersionId);
        List<ServerWorkflowPublication> GetWorkflowPublications();
        /// <summary>
        /// Batch lookup by identity, taking a list rather than one Guid.
        /// </summary>
        List<SharedDesignerWorkflowHeader> GetSharedWorkflowHeadersByIdentities(List<Guid> identities);
    }
}
