using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC.WorkflowSubscription;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication;

namespace ElbeRix.Flow.Communication.Interfaces
{
    /// <summary>Server API of the WorkflowSubscription calls, implemented by the server and called by its clients.</summary>
    public interface IWorkflowSubscriptionServer <TSubscriber>
    {
        Task<FlowServerResponse<bool?>> CheckFlowVersionCompatibility(TSubscriber subscriberIdentity, SharedAssemblyVersion subscriberFlowVersion);
        Task<FlowServerResponse<IEnumerable<SharedDistributedVersion>>> GetDistributionUpdates(TSubscriber subscriberIdentity, Guid serverObjectId);
        Task<FlowServerResponse<bool?>> GetDistributionUpdate(TSubscriber subscriberIdentity, Guid versionId, Func<Stream, Task> streamIoOperation);
    }
}
