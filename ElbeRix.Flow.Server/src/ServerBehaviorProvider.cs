/*
 * Reports a fixed server behavior in which connector license checks are always switched on.
 */
using ElbeRix.Flow.Server.SharedServices;

namespace ElbeRix.Flow.Server
{
  public class ServerBehaviorProvider : IServerBehaviorProvider
  {
    public bool ShouldCheckConnectorLicenses => true;
  }
}
