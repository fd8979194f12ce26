/*
 * Serves subscribers of distributed workflow versions. It reports whether a subscriber's Flow
 * version is compatible with this server's assembly, and lists the distributed versions of a
 * server object. It also hands one version's data stream to a caller-supplied operation. None of
 * the methods reads the subscriber identity argument. The first two complete synchronously and are
 * returned as finished tasks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.WorkflowSubscription;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Framework;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Server.ApiImplementation
{
    public class WorkflowSubscriptionServer : IWorkflowSubscriptionServer<Guid>, IFlowServerGateway
    {
        private readonly IFlowServerObjectSource _flowServerObjectSource;

        public WorkflowSubscriptionServer(IFlowServerObjectSource flowServerObjectSource) {
            _flowServerObjectSource = flowServerObjectSource;
        }

        /// <summary>
        /// The subscriber's version is copied field by field into an NcAssemblyVersion and compared
        /// with the version of the assembly that contains this class. The result is returned as the
        /// response.
        /// </summary>
        public Task<FlowServerResponse<bool?>> CheckFlowVersionCompatibility(Guid subscriberIdentity, SharedAssemblyVersion subscriberFlowVersion) =>
            Task.FromResult<FlowServerResponse<bool?>>(AssemblyUtil.AssemblyVersionsCompatible(
                new NcAssemblyVersion()
                {
                    Major = subscriberFlowVersion.Major,
                    Minor = subscriberFlowVersion.Minor, 
                    Build = subscriberFlowVersion.Build,
                    Revision = subscriberFlowVersion.Revision
                },
                AssemblyUtil.GetAssemblyVersion(GetType())));

        public Task<FlowServerResponse<IEnumerable<SharedDistributedVersion>>> GetDistributionUpdates(Guid subscriberIdentity, Guid serverObjectId) =>
            Task.FromResult<FlowServerResponse<IEnumerable<SharedDistributedVersion>>>(_flowServerObjectSource.GetDistributedVersions(serverObjectId));

        public async Task<FlowServerResponse<bool?>> GetDistributionUpdate(Guid subscriberIdentity, 
            Guid versionId, 
            Func<Stream, Task> streamIoOperation)
        {
            // The stream is disposed when this block ends, after the operation has been awaited,
            // so the callback must finish with it before returning.
            using(var stream = _flowServerObjectSource.ReadDistributedVersionData(versionId))
            {
                // A version with no data throws an exception instead of returning a failure
                // response.
                if (stream == null)
                {
                    throw new Exception($"Unable to load distribution update for version id: {versionId}");
                }

                // Without an operation the data is opened and closed unread, and the response is
                // still true.
                if (streamIoOperation != null)
                {
                    await streamIoOperation(stream).ConfigureAwait(false);
                }                  
            }

            return new FlowServerResponse<bool?>(true);
        }
    }
}
