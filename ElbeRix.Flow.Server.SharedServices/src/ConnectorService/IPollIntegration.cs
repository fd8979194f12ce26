using System;
using System.Threading;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Server.SharedServices.ConnectorService
{
    /// <summary>
    /// Collection of instances to integrate on the polling mechanism towards connector
    /// </summary>
    public interface IPollIntegration
    {
        /// <summary>
        /// Adds a request to pending requests list
        /// </summary>
        void AddRequest(IMessageSession session);

        /// <summary>
        /// Adds a request to pending sessions list
        /// </summary>
        void AddPendingSession(IMessageSession session);

        /// <summary>
        /// Removes a session from pending sessions list, once its wait has been given up
        /// </summary>
        void RemovePendingSession(IMessageSession session);

        /// <summary>
        /// Awaits for a new session, that is, a request that hasn't already been picked up for processing
        /// </summary>
        Task<IMessageSession> GetNewSession(CancellationToken cancellationToken);

        /// <summary>
        /// Awaits for a pending session with the provided Id
        /// </summary>
        Task<IMessageSession> GetPendingSession(Guid id, CancellationToken cancellationToken);

        /// <summary>
        /// Resets state in order to test
        /// </summary>
        void Reset();
    }
}
