/*
 * Pairs a result with an optional asynchronous clean-up callback that the caller invokes once it
 * is done with the result, and a null callback makes CleanUp a no-op.
 */
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Server.API.RPC
{
    public class ProcessExecutionResult<T>
    {
        private readonly Func<ValueTask> _cleanUp;

        public ProcessExecutionResult(T result, Func<ValueTask>  cleanUp)
        {
            _cleanUp = cleanUp;
            Result = result;
        }

        public T Result { get; }

        public async ValueTask CleanUp()
        {
            if (_cleanUp != null) await _cleanUp();
        }
    }
}
