/*
 * Implements ILoggingService with empty methods, so debug, info and error messages and their
 * exceptions are all discarded without side effects.
 */
using System;
namespace ElbeRix.Flow.Server.SharedServices
{
    public class NullLoggingService : ILoggingService
    {
        public void LogContextDebug(string message)
        {
        }

        public void LogContextDebug(string message, Exception exception)
        {
        }

        public void LogContextError(string message)
        {
        }

        public void LogContextError(string message, Exception exception)
        {
        }

        public void LogContextInfo(string message)
        {
        }
    }
}
