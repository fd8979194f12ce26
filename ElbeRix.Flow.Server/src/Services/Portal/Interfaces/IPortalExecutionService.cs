/*
 * Creates a server object from a portal workflow model and runs workflows asynchronously, either
 * with a transient user or as machine workflows.
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC.Portal;

namespace ElbeRix.Flow.Server.Services.Portal.Interfaces
{
    public interface IPortalExecutionService
    {
        Task<Guid> CreateServerObject(SharedPortalWorkflow workflowModel);

        Task RunWorkflowWithTransientUserAsync(SharedPortalWorkflowExecution executionData);

        Task RunMachineWorkflowAsync(SharedPortalWorkflowExecution executionData);
    }
}
