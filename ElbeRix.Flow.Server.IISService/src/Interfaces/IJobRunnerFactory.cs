/*
 * Declares a factory that returns an IJobRunner from the shared services namespace.
 */
using ElbeRix.Flow.Server.SharedServices;

namespace ElbeRix.Flow.Server.IISService.Interfaces
{
  public interface IJobRunnerFactory
  {
    IJobRunner GetJobRunner();
  }
}
