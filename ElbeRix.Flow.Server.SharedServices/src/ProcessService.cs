/*
 * Creates, stores and removes workflow process records, and gives each one a readable calculated
 * process id. Start stores a new record for the sitting's login. GetCalculatedProcessId either
 * calculates an id on the spot or, for an existing process, calculates it once and caches it on
 * the stored record under a static semaphore that every instance shares. The id comes from the
 * workflow metadata's template when that yields text, and otherwise from the application short
 * name plus a counter number. RemoveProcess drops the monitored-application instance before it
 * deletes the record.
 */
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Flow.Strings;
using ElbeRix.Flow.Communication.DC.Extensions;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Server.SharedServices
{
    public class ProcessService : IProcessService
    {
        /// <summary>
        /// Static, so one lock covers the check-and-store of calculated ids across every
        /// ProcessService instance. It is a SemaphoreSlim rather than a lock statement because the
        /// guarded section awaits.
        /// </summary>
        private static readonly SemaphoreSlim _processLock = new SemaphoreSlim(1, 1);

        private readonly IProcessSource _processSource;
        private readonly IFlowServerObjectSource _flowServerObjectSource;
        private readonly IMonitoredApplicationSource _monitoredApplicationSource;
        private readonly IExecutionSource _executionSource;

        public ProcessService(
            IProcessSource processSource,
            IFlowServerObjectSource flowServerObjectSource,
            IMonitoredApplicationSource monitoredApplicationSource,
            IExecutionSource executionSource)
        {
            _processSource = processSource;
            _flowServerObjectSource = flowServerObjectSource;
            _monitoredApplicationSource = monitoredApplicationSource;
            _executionSource = executionSource;
        }

        public ServerProcess Start(ServerSitting sitting, Guid workflowVersion, Guid processIdentity)
        {
            // The sitting's login goes in both as the only array element and as a separate
            // argument, together with the sitting key. The calculated id is left null until
            // GetCalculatedProcessId fills it.
            var process = new ServerProcess(processIdentity, workflowVersion, new[] { sitting.Session.Login }, sitting.Session.Login, sitting.SittingKey, null);
            _processSource.InsertOrReplace(process);
            return process;
        }

        public void RemoveProcess(Guid processId)
        {
            var process = _processSource.GetOrNull(processId);
            if (process == null)
            {
                return;
            }

            // The workflow version's server object gives the identifier the monitored instance is
            // registered under. If this lookup or the process lookup returns null, the method
            // returns without removing anything, including the process record.
            var flowServerObjectVersion = _flowServerObjectSource.GetFlowServerObjectVersionOrNull(process.WorkflowVersion);
            if (flowServerObjectVersion == null)
            {
                return;
            }

            // This runs before Remove because the calculated id it needs is read from the process
            // record.
            _monitoredApplicationSource.RemoveInstance(flowServerObjectVersion.ServerObjectIdentifier, process.CalculatedProcessIdentity);

            _processSource.Remove(processId);
        }

        /// <summary>
        /// With no process identity there is no record to cache on, so the id is calculated fresh
        /// on each call, without taking the lock.
        /// </summary>
        public ValueTask<string> GetCalculatedProcessId(Guid workflowIdentifier, Guid? processIdentity, ITrinketSpace trinketSpace)
        {
            if (processIdentity == null)
            {
                return CalculateProcessId(workflowIdentifier, trinketSpace);
            }
            
            return GetCalculatedProcessIdyFromProcess(workflowIdentifier, processIdentity.Value, trinketSpace);
        }

        /// <summary>
        /// Returns true for a process with no executions, because All over an empty sequence is
        /// true.
        /// </summary>
        public bool AllTasksAreDone(Guid processId)
        {
            return _executionSource
                .GetByProcessIdentity(processId)
                .All(e => e.Status == SharedExecutionStatus.Done);
        }

        private async ValueTask<string> GetCalculatedProcessIdyFromProcess(Guid workflowIdentifier, Guid processIdentity, ITrinketSpace trinketSpace)
        {
            // The lookup, calculation and store all run inside the lock, so two concurrent callers
            // for the same process can't both calculate. The second caller finds the stored id.
            // The lock is also held while the template resolves.
            await _processLock.WaitAsync();
            try
            {
                var process = _processSource.GetOrNull(processIdentity);
                if (process == null)
                {
                    throw new Exception($"Unable to find process with id: {processIdentity}.");
                }

                // A null or empty stored id triggers calculation. The result is written back, so
                // later calls return it directly.
                if (string.IsNullOrEmpty(process.CalculatedProcessIdentity))
                {
                    process.CalculatedProcessIdentity = await CalculateProcessId(workflowIdentifier, trinketSpace);
                    _processSource.InsertOrReplace(process);
                }

                return process.CalculatedProcessIdentity;
            }
            finally
            {
                _processLock.Release();
            }
        }

        private async ValueTask<string> CalculateProcessId(Guid workflowIdentifier, ITrinketSpace trinketSpace)
        {
            var flowServerObject = _flowServerObjectSource.GetFlowServerObjectOrNull(workflowIdentifier);
            if (flowServerObject == null)
            {
                throw new Exception($"Unable to find workflow with id: {workflowIdentifier}.");
            }

            // When Metadata is null, both values are null, and the short-name check below throws.
            // The short name is required even when a template is set.
            var processIdTemplate = flowServerObject.Metadata?.GetProcessIdTemplateOrNull();
            var applicationShortName = flowServerObject.Metadata?.GetApplicationShortNameOrNull();
            if (string.IsNullOrEmpty(applicationShortName))
            {
                throw new Exception(new Translations().GetInvalidProcessIdSettings());
            }

            // The template resolves against the trinket space using the default script version. An
            // empty template or an empty result falls through to the counter form.
            if (!string.IsNullOrEmpty(processIdTemplate))
            {
                var processIdTemplateString = new TemplateString(processIdTemplate, FlowScriptVersion.Default);
                var calculatedId = await processIdTemplateString.ResolveToString(trinketSpace);
                if (!string.IsNullOrEmpty(calculatedId))
                {
                    return calculatedId;
                }
            }

            // For example, short name "HR" with next number 7 gives "HR-7".
            return $"{applicationShortName}-{AppShortNameCounterService.GetAppShortNameNextNumber(applicationShortName, _flowServerObjectSource)}";
        }
    }
}
