/*
 * Produces client authentication definitions for a given set of connector instances.
 */
using ElbeRix.Flow.Communication.DC;
using System.Collections.Generic;

namespace ElbeRix.Flow.Server.SharedServices
{
  public interface IConnectorAuthenticationDefinitionProvider
  {
    IEnumerable<SharedClientAuthenticationDefinition> GetAuthDefinitions(IEnumerable<SharedConnectorInstance> connectors);
  }
}
