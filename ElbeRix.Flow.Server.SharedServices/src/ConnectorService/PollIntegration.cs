/*
 * Holds one channel's queue of requests waiting for a connector service to poll them, plus a
 * correlation-id map of pending sessions. AddRequest puts a session in the bag and releases one
 * semaphore count. GetNewSession takes one out for a poller, and GetPendingSession hands over a
 * pending session by id.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Server.SharedServices.ConnectorService
{
    public class PollIntegration : IPollIntegration
    {
        private readonly SemaphoreSlim sessionAvailableSemaphore = new SemaphoreSlim(0);
        private readonly ConcurrentBag<IMessageSession> sessionsBag = new ConcurrentBag<IMessageSession>();
        private readonly ConcurrentDictionary<Guid, IMessageSession> activeSessions = new ConcurrentDictionary<Guid, IMessageSession>();

        public async Task<IMessageSession> GetNewSession(CancellationToken cancellationToken)
        {
            IMessageSession result;
            // Each count matches one AddRequest, but a count may find the bag empty after Reset
            // drained it, or may find an abandoned session; in both cases it waits again.
            // ConcurrentBag gives no FIFO order.
            do {
                await this.sessionAvailableSemaphore.WaitAsync(cancellationToken).ConfigureAwait(false);
            } while (!this.sessionsBag.TryTake(out result) || result.Abandoned);
            result.RequestPickedUpAt = DateTime.UtcNow;
            return result;
        }

        public async Task<IMessageSession> GetPendingSession(Guid id, CancellationToken cancellationToken)
        {
            IMessageSession session;
            // Polls every 100 ms until the id appears; TryRemove hands the session to one caller
            // only, and cancellation surfaces as a TaskCanceledException from Task.Delay.
            while (!this.activeSessions.TryRemove(id, out session))
            {
                await Task.Delay(100, cancellationToken).ConfigureAwait(false);
            }

            return session;
        }

        public void AddRequest(IMessageSession session)
        {
            this.sessionsBag.Add(session);
            this.sessionAvailableSemaphore.Release();
        }

        public void AddPendingSession(IMessageSession session)
        {
            // A duplicate correlation id keeps the first session.
            this.activeSessions.TryAdd(session.CorrelationId, session);
        }

        public void RemovePendingSession(IMessageSession session)
        {
            this.activeSessions.TryRemove(session.CorrelationId, out _);
        }

        /// <summary>
        /// Releases the wait of every queued and pending session without giving it a response,
        /// ignoring errors such as a null or disposed semaphore; the queue semaphore's count is
        /// left as it is.
        /// </summary>
        public void Reset() {
            while (true) {
                if (!this.sessionsBag.TryTake(out var session)) {
                    break;
                }
                try {
                    session.SynchronizationSemaphore.Release();
                } catch {
                }
            }
            var keys = activeSessions.ToArray();
            foreach (var kvp in keys) {
                try {
                    kvp.Value.SynchronizationSemaphore.Release();
                } catch {
                }
            }
            this.activeSessions.Clear();
        }
    }
}
