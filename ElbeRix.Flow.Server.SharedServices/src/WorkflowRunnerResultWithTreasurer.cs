/*
 * Holds a workflow's output together with its output type. One variant also carries an
 * ObservableTreasurer, and another can clear server treasure. WorkflowRunnerResultWithTreasurer
 * extends the plain result. Its TryClearTreasure skips clearing for runs with a process identity
 * and turns clearing failures into log entries.
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Server.SharedServices.Util;
using ElbeRix.Framework.Diagnostic.Log;

namespace ElbeRix.Flow.Server.SharedServices
{
    public class WorkflowRunnerResult<T>
    {
        public WorkflowRunnerResult(T output, SharedWorkflowOutputType outputType)
        {
            Output = output;
            OutputType = outputType;
        }

        public T Output { get; }
        public SharedWorkflowOutputType OutputType { get; }
    }

    /// <summary>
    /// Not derived from WorkflowRunnerResult, so it cannot be passed where that type is expected.
    /// </summary>
    public class WorkflowRunnerResultWithObservableTreasurer<T>
    {
        public WorkflowRunnerResultWithObservableTreasurer(
            T output,
            SharedWorkflowOutputType outputType,
            ObservableTreasurer observableTreasurer)
        {
            Output = output;
            OutputType = outputType;
            ObservableTreasurer = observableTreasurer;
        }

        public T Output { get; }
        public SharedWorkflowOutputType OutputType { get; }
        public ObservableTreasurer ObservableTreasurer { get; }
    }

    public class WorkflowRunnerResultWithTreasurer<T> : WorkflowRunnerResult<T>
    {
        private readonly IServerTreasurer _serverTreasurer;
        private readonly bool _hasProcessIdentity;
        private readonly INcLogger _ncLogger;

        public WorkflowRunnerResultWithTreasurer(
            IServerTreasurer serverTreasurer,
            bool hasProcessIdentity,
            T output,
            SharedWorkflowOutputType outputType,
            INcLogger ncLogger) : base(output, outputType)
        {
            _serverTreasurer = serverTreasurer;
            _hasProcessIdentity = hasProcessIdentity;
            _ncLogger = ncLogger;
        }

        public async ValueTask TryClearTreasure()
        {
            // The constructor accepts a null treasurer, which simply means there is nothing to
            // clear.
            if (_hasProcessIdentity || _serverTreasurer == null)
            {
                return;
            }

            try
            {
                await _serverTreasurer.Clear();
            }
            catch (Exception e)
            {
                // The error is logged and swallowed, so awaiting this method does not throw when
                // clearing fails.
                _ncLogger.LogError("[WARNING] Failed removing server treasure due to error: ", e);
            }
        }
    }
}
