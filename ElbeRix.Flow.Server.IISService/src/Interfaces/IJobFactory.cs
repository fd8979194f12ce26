/*
 * Declares a source that returns, as a list, the recurring jobs to be scheduled.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Server.IISService.Interfaces
{
  public interface IJobFactory
  {
    IList<IRecurringJob> GetRecurringJobs();
  }
}
