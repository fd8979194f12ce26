/*
 * Keeps workflow metadata and each version's serialized payloads in DocumentStore kinds. Headers
 * are keyed by workflow identity with the version as owner, so a workflow has one header,
 * reachable by identity or by version. Publications reverse this, keyed by version and owned by
 * identity, so each version has its own publication. The ValueTask methods do their work
 * synchronously and return completed tasks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Server.DC;

namespace ElbeRix.Flow.Server.DataSource.Sources.Crud
{
    /// <summary>
    /// One header a workflow (the published version's), keyed by workflow identity and owned by the version;
    /// publications keyed by version and owned by the identity; the serialized workflow and connector
    /// tasks of each version.
    /// </summary>
    public class CrudWorkflowSource : IWorkflowSource
    {
        private const string Header = "WorkflowHeader", Publication = "WorkflowPublication", Data = "WorkflowData", Tasks = "ConnectorTasks";
        private readonly DocumentStore _store;

        public CrudWorkflowSource(DocumentStore store)
        {
            _store = store;
        }

        public List<SharedDesignerWorkflowHeader> GetSharedWorkflowHeaders() => _store.All<SharedDesignerWorkflowHeader>(Header);

        /// <summary>
        /// Returns the first header owned by the version, or null when no header names that
        /// version.
        /// </summary>
        public SharedDesignerWorkflowHeader? GetSharedWorkflowHeaderByVersionOrNull(Guid version) => _store.ByOwner<SharedDesignerWorkflowHeader>(Header, version.ToString()).FirstOrDefault();

        public SharedDesignerWorkflowHeader? GetSharedWorkflowHeaderByIdentityOrNull(Guid identity) => _store.Get<SharedDesignerWorkflowHeader>(Header, identity.ToString());

        public ServerWorkflowPublication? GetWorkflowPublicationByVersionOrNull(Guid version) => _store.Get<ServerWorkflowPublication>(Publication, version.ToString());

        /// <summary>Replaces the workflow's header, whichever version it was for.</summary>
        public void InsertOrReplaceWorkflowHeader(SharedDesignerWorkflowHeader sharedWorkflowHeader)
            => _store.Put(Header, sharedWorkflowHeader.Identity.ToString(), sharedWorkflowHeader, sharedWorkflowHeader.Version.ToString());

        /// <summary>Deletes the header of this version (a workflow identity is accepted too).</summary>
        public void DeleteWorkflowHeader(Guid versionIdentifier)
        {
            // The delete by owner matches a version Guid and the delete by key matches an identity
            // Guid. Both run, so either kind of Guid removes the header.
            _store.DeleteByOwner(Header, versionIdentifier.ToString());
            _store.Delete(Header, versionIdentifier.ToString());
        }

        public void InsertOrReplaceWorkflowPublication(ServerWorkflowPublication workflowPublication)
            => _store.Put(Publication, workflowPublication.Version.ToString(), workflowPublication, workflowPublication.Identity.ToString());

        public ValueTask SaveSerializedWorkflowData(Guid workflowVersionId, string serializedWorkflow)
        {
            _store.Put(Data, workflowVersionId.ToString(), serializedWorkflow);
            // The default ValueTask is already completed, so awaiting it returns at once.
            return default;
        }

        public ValueTask SaveSerializedConnectorTasks(Guid workflowVersionId, string serializedConnectorTasks)
        {
            _store.Put(Tasks, workflowVersionId.ToString(), serializedConnectorTasks);
            return default;
        }

        /// <summary>
        /// The store read happens before the ValueTask is built, and a missing version yields a
        /// completed task holding null.
        /// </summary>
        public ValueTask<string?> GetSerializedWorkflowDataOrNull(Guid workflowVersionId) => new ValueTask<string?>(_store.Get<string>(Data, workflowVersionId.ToString()));

        public ValueTask<string?> GetSerializedConnectorTasksOrNull(Guid workflowVersionId) => new ValueTask<string?>(_store.Get<string>(Tasks, workflowVersionId.ToString()));

        public List<ServerWorkflowPublication> GetWorkflowPublications() => _store.All<ServerWorkflowPublication>(Publication);

        public List<SharedDesignerWorkflowHeader> GetSharedWorkflowHeadersByIdentities(List<Guid> identities)
            => identities.Select(GetSharedWorkflowHeaderByIdentityOrNull).Where(h => h != null).ToList()!;
    }
}
