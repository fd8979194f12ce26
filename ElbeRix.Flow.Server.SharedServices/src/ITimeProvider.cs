/*
 * Abstraction over the current time, which Now returns as a DateTime.
 */
using System;

namespace ElbeRix.Flow.Server.SharedServices
{
  public interface ITimeProvider
  {
    DateTime Now();
  }
}
