using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;

namespace ElbeRix.Flow.Designer.Model
{
    /// <summary>
    /// Every queued task runs on one dedicated thread, in the order it was queued, so work that
    /// must stay on a single thread can be scheduled here.
    /// </summary>
    public sealed class SingleThreadTaskScheduler : TaskScheduler, IDisposable
    {
        private readonly BlockingCollection<Task> _tasksCollection = new BlockingCollection<Task>();
        private readonly Thread _mainThread;
        private bool _stopped = false;

        public SingleThreadTaskScheduler()
        {
            _mainThread = new Thread(Execute);
            // A thread created just above is never alive yet, so this check always passes and the
            // thread starts at once.
            if(!_mainThread.IsAlive)
            {
                _mainThread.Start();
            }
        }

        public void Stop()
        {
            // Adding is completed so the loop runs the tasks already queued and then ends.
            _tasksCollection.CompleteAdding();
        }

        /// <summary>
        /// Runs the queued tasks on the scheduler's single thread
        /// </summary>
        private void Execute()
        {
            // GetConsumingEnumerable blocks while the queue is empty and ends only after
            // CompleteAdding is called in Stop or Dispose.
            foreach (var task in _tasksCollection.GetConsumingEnumerable())
            {
                if(_stopped)
                {
                    break;
                }

                // TryExecuteTask returns false for a task that has already run or been cancelled,
                // and the loop simply moves on.
                TryExecuteTask(task);
            }
        }

        /// <summary>Gets the tasks scheduled for this scheduler.</summary>
        /// <remarks>This method returns every task that is currently scheduled. The order in which the tasks are returned is not important.</remarks>
        /// <returns>An IEnumerable that allows a debugger to traverse the tasks currently scheduled on this scheduler.</returns>
        protected override IEnumerable<Task> GetScheduledTasks()
        {
            return _tasksCollection.ToArray();
        }

        /// <summary>
        /// Queues a Task to be executed by this scheduler.
        /// </summary>
        /// <param name="task">The task to be executed.</param>
        protected override void QueueTask(Task task)
        {
            // Null tasks are dropped rather than queued.
            if (task != null)
            {
                _tasksCollection.Add(task);
            }
        }

        /// <summary>Determines whether a Task could be executed synchronously on the current thread.</summary>
        /// <remarks>This scheduler requires that all tasks are always queued to it (or more specifically, to the same thread on which the scheduler's parallel loop is run).</remarks>
        /// <returns>false. It is always invalid to execute a Task synchronously on this scheduler.</returns>
        protected override Boolean TryExecuteTaskInline(Task task, Boolean taskWasPreviouslyQueued)
        {
            // Inlining is refused so that no task ever runs on the caller's thread instead of the
            // dedicated one.
            return false;
        }

        private void Dispose(bool disposing)
        {
            if(!disposing)
            {
                return;
            }

            // CompleteAdding comes before Dispose so the consuming loop can finish and later Add
            // calls throw instead of blocking.
            _tasksCollection.CompleteAdding();
            if (Thread.CurrentThread != _mainThread)
            {
                _mainThread.Join();
                _tasksCollection.Dispose();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
