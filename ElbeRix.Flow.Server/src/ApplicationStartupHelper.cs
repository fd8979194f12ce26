/*
 * Runs a setup action once per process; concurrent callers wait on the lock while the first caller
 * runs it.
 */
using System;

namespace ElbeRix.Flow.Server
{
    public static class ApplicationStartupHelper
    {
        private static bool _initialized;
        private static readonly object Lock = new object();

        public static void Initialize(Action action)
        {
            if (_initialized)
                return;

            lock (Lock)
            {
                if (_initialized)
                    return;

                action();

                // Set only after the action returns, so an action that throws is retried on the
                // next call.
                _initialized = true;
            }
        }
    }
}
