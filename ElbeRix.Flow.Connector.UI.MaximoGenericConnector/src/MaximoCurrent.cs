/*
 * Keeps one MaximoGenericWrapper per server name and publishes the one picked by the latest
 * SetMaximoGeneric call as the static Instance, next to a settable VariableSpace.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Connector.MaximoGeneric;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Connector.UI.MaximoGenericConnector
{
  internal static class MaximoCurrent
  {
    public static void SetMaximoGeneric(MaximoGenericConnectorConfig connectorConfig)
    {
      // A cached wrapper is rebuilt when its stored config does not Equals the new one, so a
      // changed config for the same server replaces the entry instead of adding another.
      if (!maximoWrappers.ContainsKey(connectorConfig.ServerName) || !maximoWrappers[connectorConfig.ServerName].ConnectorConfig.Equals(connectorConfig))
        maximoWrappers[connectorConfig.ServerName] = new MaximoGenericWrapper(connectorConfig);
      Instance = maximoWrappers[connectorConfig.ServerName];
    }

    private static readonly Dictionary<string, MaximoGenericWrapper> maximoWrappers = new Dictionary<string, MaximoGenericWrapper>();

    public static MaximoGenericWrapper Instance { get; private set; }
    public static IVariableSpace VariableSpace { get; set; }
  }
}
