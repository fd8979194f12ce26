/*
 * Answers yes-or-no questions about a workflow version identifier by resolving it through the
 * admin session, first to its server object and then to the version itself. A lookup that finds
 * nothing makes the answer false rather than throwing. Each public check runs on the thread pool
 * through Task.Run.
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Designer.Presenter.Interfaces;
using ElbeRix.Flow.Client.Admin;

namespace ElbeRix.Flow.Designer.Presenter
{
    public class VersionInformationPresenter : IVersionInformationPresenter
    {
        private readonly IAdminSession adminSession;

        public VersionInformationPresenter(IAdminSession adminSession)
        {
            this.adminSession = adminSession;
        }

        public Task<bool> IsVersionAvailableAsync(Guid versionIdentifier)
        {
            return Task.Run(async () => (await GetVersionOrNull(versionIdentifier)) != null);
        }

        public Task<bool> IsLatestVersionAsync(Guid versionIdentifier)
        {
            return Task.Run(async () =>
            {
                var serverObject = await adminSession.WorkflowAdminSession.GetServerObjectFromVersionIdentifier(versionIdentifier);
                if (serverObject == null)
                {
                    return false;
                }
                // Fetched without awaiting, by object identifier; the version counts as latest
                // only when this latest version's identifier equals the one asked about.
                var latestVersion = adminSession.WorkflowAdminSession.GetLatestVersionOrNull(serverObject.Identifier);
                return latestVersion != null && latestVersion.VersionIdentifier == versionIdentifier;
            });
        }

        public Task<bool> IsCommittedVersionAsync(Guid versionIdentifier)
        {
            return Task.Run(async () =>
            {
                var version = await GetVersionOrNull(versionIdentifier);
                // Both Committed and Released count as committed; any other state, or a missing
                // version, gives false.
                return version != null
                       && (version.State == ServerObjectVersionState.Committed
                           || version.State == ServerObjectVersionState.Released);
            });
        }

        private async Task<SharedFlowServerObjectVersion?> GetVersionOrNull(Guid versionIdentifier)
        {
            var server = await adminSession.WorkflowAdminSession.GetServerObjectFromVersionIdentifier(versionIdentifier);
            // Short-circuits to null when no server object matches, so the version lookup only
            // runs with a found object.
            return server == null ? null : await adminSession.WorkflowAdminSession.GetServerVersionFromObject(server, versionIdentifier);
        }
    }
}
