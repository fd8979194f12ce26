/*
 * Tests a user id and password against a named connector, returning an optional failure.
 */
using ElbeRix.Flow.Communication.Failures;
using ElbeRix.Framework.Util;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Server.SharedServices
{
  public interface ITestConnectorCredentialsService
  {
    Task<IMaybe<FlowServerFailure>> TestLogin(string connectorName, string userId, string password);
  }
}
