/*
 * Manages schedule configurations for flow server objects. It saves, reads and removes them and
 * lists the upcoming ones. It checks an identifier against a supplied set of configurations, and
 * runs a machine flow on demand under a named user.
 */
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Server.SharedServices
{
    public interface IWorkflowSchedulerService
    {
        bool IsScheduledForExecution(Guid identifier, IEnumerable<SharedFlowServerObjectScheduleConfiguration> scheduledServerObjects);
        SharedFlowServerObjectScheduleConfiguration GetScheduleConfiguration(Guid serverObjectIdentifier);
        void RemoveScheduleConfiguration(Guid identifier);
        Task<bool> RunMachineFlowAsync(Guid serverObjectIdentifier, string machineUser);
        bool SaveScheduleConfiguration(SharedFlowServerObjectScheduleConfiguration scheduleConfiguration);
        IEnumerable<SharedFlowServerObjectScheduleConfiguration> GetUpcomingScheduledConfigurations();
    }
}
