/*
 * Executes scheduled machine workflows and manages their schedule configurations.
 * RunMachineFlowAsync looks up the published version of a server object and runs it as the given
 * machine user through the workflow runner. It writes progress strings into the object's schedule
 * status as it goes. The remaining methods read, filter, save and delete schedule configurations
 * through the flow server object source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Extensions;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Server.SharedServices
{
    public class WorkflowSchedulerService : IWorkflowSchedulerService
    {
        private readonly Framework.Diagnostic.Log.INcLogger _ncLogger;

        private readonly IFlowServerObjectSource _flowServerObjectSource;
        private readonly IEnvironmentConfigurationSource _environmentConfigurationSource;
        private readonly IWorkflowRunnerService _workflowRunnerService;
        private readonly IWorkflowService _workflowService;
        private readonly IUserService _userService;

        public WorkflowSchedulerService(Framework.Diagnostic.Log.INcLogger ncLogger, IFlowServerObjectSource flowServerObjectSource, IEnvironmentConfigurationSource environmentConfigurationSource, IWorkflowRunnerService workflowRunnerService, IWorkflowService workflowService, IUserService userService)
        {
            _ncLogger = ncLogger;
            _flowServerObjectSource = flowServerObjectSource;
            _environmentConfigurationSource = environmentConfigurationSource;
            _workflowRunnerService = workflowRunnerService;
            _workflowService = workflowService;
            _userService = userService;
        }

        #region ConcreteScheduler

        /// <summary>
        /// Returns false only when an exception is thrown. A missing published version is logged as
        /// an error but still counts as completed and returns true.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> RunMachineFlowAsync(Guid serverObjectIdentifier, string machineUser)
        {
            bool ranToComplete = true;
            try
            {
                UpdateStatus(serverObjectIdentifier, "Starting...");
                // Uses the machine user's language or, as the IfNullOrEmpty fallback, the first
                // configured environment language. An unknown user or an empty language list
                // throws and lands in the catch block.
                string code = _userService.Get(machineUser).Language.IfNullOrEmpty(_environmentConfigurationSource.GetLanguages().First().Code);

                var item = _workflowService.GetPublishedWorkflowHeaderOrNull(serverObjectIdentifier);
                if (item == null)
                {
                    UpdateStatus(serverObjectIdentifier, "No published version for scheduled task");
                    _ncLogger.LogError($"No published version for scheduled task {serverObjectIdentifier}");
                    _ncLogger.LogInfo("Workflow Schedulation Completed");
                    return ranToComplete;
                }
                UpdateStatus(serverObjectIdentifier, "Running...");
                // Starts with empty trinkets and uses the login overload with auto-clean on, so a
                // single-user run's treasurer is cleared after completion.
                await _workflowRunnerService.RunWorkflowAsync(machineUser, item.Version, (t, p) => new TrinketDictionary(),
                    code);
                // The completion status carries the local finish time, for example "Complete
                // (timestamp)".
                UpdateStatus(serverObjectIdentifier, $"Complete ({DateTime.Now})");
            }
            catch (Exception exception)
            {
                ranToComplete = false;
                // The exception message goes into the persisted status so the failure reason is
                // visible without the log.
                UpdateStatus(serverObjectIdentifier, "Error (" + exception.Message + ")");
                _ncLogger.LogError("RunExecutions resulted in exception", exception);
            }
            // The early-return path logs its own completion line, so this one covers only the
            // normal path.
            if (ranToComplete)
                _ncLogger.LogInfo("Workflow Schedulation Completed");
            return ranToComplete;
        }

        #endregion

        #region IWorkflowSchedulerService Members

        public IEnumerable<SharedFlowServerObjectScheduleConfiguration> GetUpcomingScheduledConfigurations()
        {
            // Filters all stored configurations lazily; IsUpcoming is evaluated while the caller
            // enumerates.
            return _flowServerObjectSource.GetScheduleConfigurations().Where(sc => sc.IsUpcoming());
        }

        public SharedFlowServerObjectScheduleConfiguration GetScheduleConfiguration(Guid serverObjectIdentifier)
        {
            // Never returns null: an unknown identifier yields a new default configuration.
            return _flowServerObjectSource.GetScheduleConfiguration(serverObjectIdentifier) ??
                   new SharedFlowServerObjectScheduleConfiguration();
        }

        public bool SaveScheduleConfiguration(SharedFlowServerObjectScheduleConfiguration scheduleConfiguration)
        {
            _flowServerObjectSource.SaveScheduleConfiguration(scheduleConfiguration);
            // Always reports true; failures surface only as exceptions from the source.
            return true;
        }

        public void RemoveScheduleConfiguration(Guid identifier)
        {
            _flowServerObjectSource.DeleteFlowServerObjectScheduleConfiguration(identifier);
        }

        public bool IsScheduledForExecution(Guid identifier, IEnumerable<SharedFlowServerObjectScheduleConfiguration> scheduledServerObjects)
        {
            // Only the first configuration matching the identifier is checked. The result is false
            // when none matches or that one is not upcoming.
            var scheduledServerObject = scheduledServerObjects.FirstOrDefault(sc => sc.ServerObjectIdentifier == identifier);
            return scheduledServerObject != null && scheduledServerObject.IsUpcoming();
        }

        #endregion

        /// <summary>
        /// Status text is keyed by server object identifier and overwritten on each call, so only
        /// the latest step remains.
        /// </summary>
        private void UpdateStatus(Guid key, string v)
        {
            _flowServerObjectSource.UpdateWorkflowScheduleStatus(key, v);
        }
    }
}
