using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.WorkflowSubscription;

namespace ElbeRix.Flow.Communication.Interfaces
{
    /// <summary>Server API of the workflow subscription (distributed versions) calls: implemented by the server, called through its HTTP handlers.</summary>
    public interface IWorkflowSubscriptionServer <TSubscriber>
    {
        Task<FlowServerResponse<bool?>> CheckFlowVersionCompatibility(TSubscriber subscriberIdentity, SharedAssemblyVersion subscriberFlowVersion);
        Task<FlowServerResponse<IEnumerable<SharedDistributedVersion>>> GetDistributionUpdates(TSubscriber subscriberIdentity, Guid serverObjectId);
        Task<FlowServerResponse<bool?>> GetDistributionUpdate(TSubscriber subscriberIdentity, Guid versionId, Func<Stream, Task> streamIoOperation);
    }
}
