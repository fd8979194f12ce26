using System;
using System.Threading;
using System.Threading.Tasks;
using Elberix.Connector.Shared;

namespace ElbeRix.Flow.Server.SharedServices.ConnectorService
{
    /// <summary>
    /// Stores the state of a http request to Connector pending response from a poll.
    /// </summary>
    public interface IMessageSession: IDisposable
    {
        /// <summary>
        /// Semaphore that will be used to signal the END of the wait
        /// </summary>
        SemaphoreSlim SynchronizationSemaphore { get; set; }

        /// <summary>
        /// Correlation id used to associate this session to a pending request and
        /// request/response pair
        /// </summary>
        Guid CorrelationId { get; set; }

        /// <summary>
        /// Determines if the other side (ConfigurationService) has given in
        /// </summary>
        bool Abandoned { get; set; }

         /// <summary>
        /// When the request is picked up for processing in a poll
        /// </summary>
        DateTime? RequestPickedUpAt { get; set; }

        /// <summary>
        /// Blocks execution until another thread signals a response
        /// </summary>
        Task WaitForResponseOrThrowAsync(CancellationToken cancellationToken);

        /// <summary>
        /// The original request message in the session
        /// </summary>
        MessageBase RequestMessage { get; set; }

        /// <summary>
        /// The response message in the session, if one has been set
        /// </summary>
        MessageBase ResponseMessage { get; set; }

        /// <summary>
        /// Gets the response message or throws and InvalidOperationException
        /// if the response is not yet available for consumption.
        /// </summary>
        TMessage GetResponseMessageOfExpectedType<TMessage>() where TMessage : MessageBase;
    }
}
