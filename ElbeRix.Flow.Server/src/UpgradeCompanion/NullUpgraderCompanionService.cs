/*
 * A do-nothing IUpgradeCompanionService: Log discards its arguments and PushToServer completes at
 * once with true. The private constructor leaves the shared Instance as the only object of this
 * type.
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Server.SharedServices.UpgradeCompanion;

namespace ElbeRix.Flow.Server.UpgradeCompanion
{
  public class NullUpgraderCompanionService : IUpgradeCompanionService
  {
    public static readonly IUpgradeCompanionService Instance = new NullUpgraderCompanionService();

    private NullUpgraderCompanionService() { }

    public void Log(Guid workflowId, Guid workflowVersion, string login, SharedClientType deviceType, string connectorTaskId, bool hasUserAgent)
    {
    }

    public Task<bool> PushToServer()
    {
      return Task.FromResult(true);
    }
  }
}
