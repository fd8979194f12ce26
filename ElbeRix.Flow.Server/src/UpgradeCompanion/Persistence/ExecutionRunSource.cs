/*
 * Collects run updates in a concurrent in-memory queue and writes them to storage in batches from
 * a background loop that wakes once per flush interval. Each flush loads the stored state, applies
 * up to a thousand queued updates and writes the state back, repeating while more remain. A
 * one-slot semaphore guards the periodic flush, and FreezeUpdates and UnfreezeUpdates take and
 * release that same slot to hold writes off. Dispose stops the loop and flushes whatever is still
 * queued.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC;

namespace ElbeRix.Flow.Server.UpgradeCompanion.Persistence;

public class ExecutionRunSource : IExecutionRunQuerist, IExecutionRunMutator, IDisposable
{
    private readonly ExecutionRunStorage _storage;
    private const int QueueSize = 1000;
    private readonly TimeSpan _flushInterval;

    private readonly ConcurrentQueue<ExecutionRunUpdate> _updateQueue = new();
    private readonly Task _flushTask;
    private readonly CancellationTokenSource _cancellationTokenSource = new();
    private readonly SemaphoreSlim _lock = new(1, 1);

    public ExecutionRunSource(ExecutionRunStorage storage, TimeSpan flushInterval)
    {
        _storage = storage;
        _flushInterval = flushInterval;
        // The flush loop starts as soon as the object is constructed.
        _flushTask = Task.Run(FlushPeriodicAsync);
    }

    public ValueTask ClearAllRuns() => _storage.ClearAllRuns();

    public ValueTask<IReadOnlyList<ExecutionRun>> GetAllStoredRuns() => _storage.GetAllStoredRuns();
    
    public void AddRun(Guid workflowId, Guid workflowVersion, string login, SharedClientType deviceType,
        string connectorTaskId, bool hasUserAgent)
    {
        // Enqueueing never blocks, even while updates are frozen; the update reaches storage only
        // at a later flush.
        _updateQueue.Enqueue(new ExecutionRunUpdate(workflowId, workflowVersion, login, deviceType, connectorTaskId,
            hasUserAgent));
    }

    /// <summary>
    /// Holds off the background flush until UnfreezeUpdates. Each freeze needs exactly one matching
    /// unfreeze: a missing release stalls flushing, and an extra one throws because the semaphore's
    /// maximum count is one.
    /// </summary>
    public Task FreezeUpdates() => _lock.WaitAsync();

    public void UnfreezeUpdates() => _lock.Release();

    private async Task FlushPeriodicAsync()
    {
        var cancellationToken = _cancellationTokenSource.Token;
        while (!cancellationToken.IsCancellationRequested)
        {
            // Cancellation during the delay or the semaphore wait ends the loop with a
            // cancellation exception, which Dispose absorbs.
            await Task.Delay(_flushInterval, cancellationToken);
            await _lock.WaitAsync(cancellationToken);
            try
            {
                await FlushQueueAsync();
            }
            catch
            {
                // ignored as we cannot handle this, will try again later
            }
            finally
            {
                _lock.Release();
            }
        }
    }

    private async Task FlushQueueAsync()
    {
        if (_updateQueue.IsEmpty)
        {
            return;
        }

        // The whole stored dictionary is read and written back for every batch, so two flushes
        // must not overlap; the semaphore keeps the periodic ones apart.
        var state = await _storage.GetState();

        var items = 0;
        while (items < QueueSize && _updateQueue.TryDequeue(out var update))
        {
            update.AddToState(state);
            ++items;
        }

        await _storage.WriteEntry(state);

        // Another pass runs only when exactly QueueSize items were taken and more remain. For
        // example, 2500 queued updates give batches of 1000, 1000 and 500, each with its own read
        // and write.
        if (items == QueueSize && !_updateQueue.IsEmpty)
        {
            // we have a full queue that needs another flush
            await FlushQueueAsync();
        }
    }

    public void Dispose()
    {
        _cancellationTokenSource.Cancel();
        try
        {
            // Waiting for the loop to finish first keeps the final flush from overlapping a
            // periodic one.
            _flushTask.Wait();
        }
        catch (AggregateException)
        {
        }
        // Drains whatever was enqueued after the last periodic flush.
        FlushQueueAsync().Wait();
        _cancellationTokenSource.Dispose();
    }
}
