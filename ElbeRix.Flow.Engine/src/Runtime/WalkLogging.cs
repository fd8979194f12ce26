using System;
using ElbeRix.Flow.Engine.Model;

namespace ElbeRix.Flow.Engine.Runtime
{
    /// <summary>One entry of the walk log: when a step ran, how long it took and what it was.</summary>
    public class WalkLogContext
    {
        public WalkLogContext(DateTime dateTime, long time, string info)
        {
            DateTime = dateTime;
            Time = time;
            Info = info;
        }

        public DateTime DateTime { get; }

        /// <summary>Milliseconds the step took.</summary>
        public long Time { get; }

        public string Info { get; }

        public override string ToString() => "[" + DateTime.ToString("HH:mm:ss.fff") + "][" + Time + "ms] " + Info;
    }

    /// <summary>Records the steps an execution walks through.</summary>
    public interface IWalkLogger
    {
        void LogInfo(WalkLogContext context);
    }

    /// <summary>Why a workflow run failed.</summary>
    [Serializable]
    public class WorkflowFailure
    {
        public WorkflowFailure(string displayText, string stepLabel = null)
        {
            DisplayText = displayText ?? string.Empty;
            StepLabel = stepLabel;
        }

        /// <summary>The text shown to the user.</summary>
        public string DisplayText { get; }

        /// <summary>The designer label of the step that failed, if known.</summary>
        public string StepLabel { get; }

        public override string ToString() => string.IsNullOrEmpty(StepLabel) ? DisplayText : StepLabel + ": " + DisplayText;
    }

    /// <summary>An assertion step whose rules did not hold; its text is the assertion's message.</summary>
    [Serializable]
    public class WorkflowAssertionFailure : WorkflowFailure
    {
        public WorkflowAssertionFailure(string displayText, string stepLabel = null) : base(displayText, stepLabel)
        {
        }
    }

    /// <summary>A machine step whose connector task failed: the step and what the connector threw.</summary>
    [Serializable]
    public class WorkflowConnectorFailure : WorkflowFailure
    {
        public WorkflowConnectorFailure(MachineStep step, Exception exception) : base(exception.Message, step?.DesignerLabel ?? step?.ConnectorName)
        {
            Step = step;
            Exception = exception;
        }

        public MachineStep Step { get; }

        public Exception Exception { get; }
    }

    /// <summary>Thrown by a step that cannot go on.</summary>
    public class WorkflowFailureException : Exception
    {
        public WorkflowFailureException(WorkflowFailure failure, Exception inner = null) : base(failure.ToString(), inner)
        {
            Failure = failure;
        }

        public WorkflowFailure Failure { get; }

        /// <summary>The failure of <paramref name="exception"/> thrown while <paramref name="step"/> ran.</summary>
        public static WorkflowFailureException From(Exception exception, WorkflowStep step) =>
            exception as WorkflowFailureException ?? new WorkflowFailureException(step is MachineStep machineStep
                ? new WorkflowConnectorFailure(machineStep, exception)
                : new WorkflowFailure(exception.Message, step?.DesignerLabel ?? step?.GetType().Name), exception);
    }

    /// <summary>A machine (server) run that ended with a failure.</summary>
    public class MachineWorkflowFailureException : WorkflowFailureException
    {
        public MachineWorkflowFailureException(WorkflowFailure failure, Exception inner = null) : base(failure, inner)
        {
        }
    }
}
