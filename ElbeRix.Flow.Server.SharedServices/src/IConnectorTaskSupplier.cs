/*
 * Gets the connector tasks of one workflow version as a ValueTask.
 */
using ElbeRix.Flow.Engine.Model;
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Server.SharedServices
{
  public interface IConnectorTaskSupplier
  {
    ValueTask<ConnectorTaskCollection> GetConnectorTaskCollection(Guid workflowVersion);
  }
}
