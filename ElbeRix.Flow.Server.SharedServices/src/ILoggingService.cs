/*
 * Contextual logging at debug, error and info levels; the debug and error overloads also take an
 * exception.
 */
using System;

namespace ElbeRix.Flow.Server.SharedServices
{
  public interface ILoggingService
  {
    void LogContextDebug(string message);
    void LogContextDebug(string message, Exception exception);
    void LogContextError(string message);
    void LogContextError(string message, Exception exception);
    void LogContextInfo(string message);
  }
}
