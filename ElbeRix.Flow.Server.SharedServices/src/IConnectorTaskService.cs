/*
 * Contract for creating connectors, describing them, and running connector tasks of a workflow
 * version within a sitting. Both ExecuteAsync overloads take trinket arguments, a treasurer, a
 * table factory, an optional password and token, and a cancellation token. Both return the task
 * results as a TrinketDictionary.
 */
using ElbeRix.Flow.Connector;
using ElbeRix.Flow.Connector.Info;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Model.Machine;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Server.DC;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Server.SharedServices
{
  public interface IConnectorTaskService
  {
    IFlowConnector CreateConnector(ServerConnector serverConnector);

    /// <summary>
    /// This overload takes an already built ConnectorTask.
    /// </summary>
    Task<TrinketDictionary> ExecuteAsync(
      ServerSitting sitting,
      Guid workflowIdentity,
      Guid workflowVersion,
      ConnectorTask connectorTask,
      string designerLabel,
      IReadOnlyDictionary<string, Trinket> arguments,
      ITreasurer treasurer,
      ITableTrinketFactory tableFactory, 
      string passwordOrNull,
      string tokenOrNull,
      CancellationToken cancellationToken);

    /// <summary>
    /// This overload names the task by string id and also takes an optional process identity and
    /// the application package connectors.
    /// </summary>
    Task<TrinketDictionary> ExecuteAsync(
      ServerSitting sitting,
      Guid? processIdentity,
      Guid workflowIdentity,
      Guid workflowVersion,
      string connectorTaskId,
      string designerLabel,
      IReadOnlyDictionary<string, Trinket> arguments,
      ITreasurer treasurer,
      ITableTrinketFactory tableFactory,
      string passwordOrNull,
      string tokenOrNull,
      List<Communication.DC.ApplicationPackageConfiguration.SharedApplicationPackageConnector> appPackageConnectors,
      CancellationToken cancellationToken);

    XmlConnectorInfo GetConnectorInfo(ServerConnector connector);

  }
}
