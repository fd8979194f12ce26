using System;
using ElbeRix.Flow.Communication.Failures;

namespace ElbeRix.Flow.Client
{
    /// <summary>
    /// A message for the user: a server failure (with its reason) or a check on the client side.
    /// </summary>
    public class FlowClientUserMessageException : Exception
    {
        public FlowClientUserMessageException(string message) : base(message)
        {
        }

        public FlowClientUserMessageException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public FlowClientUserMessageException(FlowServerFailure failure, string message) : base(message)
        {
            Failure = failure;
            DetailText = failure?.DetailText;
            IsUserError = failure?.IsUserError ?? false;
        }

        /// <summary>The server's failure, null for a message made on the client.</summary>
        public FlowServerFailure Failure { get; }

        public string DetailText { get; set; }

        public bool IsUserError { get; set; }

        public bool IsInactiveSittingError => Failure?.Reason == FlowServerFailureReason.InactiveSitting;

        public bool IsInvalidSittingError => Failure?.Reason == FlowServerFailureReason.InvalidSitting;
    }

    /// <summary>
    /// Passed with <see cref="ServerBusState.PromptError"/>: the handler sets <see cref="Handled"/> when it showed the message,
    /// so the call returns its empty result instead of throwing.
    /// </summary>
    public class UserInteractionEventArgs : EventArgs
    {
        public bool Handled { get; set; } = true;
    }
}
