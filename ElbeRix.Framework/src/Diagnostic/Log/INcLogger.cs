/*
 * Declares the platform logger: a message at debug, info or error level, and an error together
 * with its exception.
 */
using System;

namespace ElbeRix.Framework.Diagnostic.Log
{
    /// <summary>
    /// The platform's own logger.
    /// </summary>
    public interface INcLogger
    {
        void LogDebug(string message);
        void LogInfo(string message);
        void LogError(string message);
        void LogError(string message, Exception exception);
    }
}
