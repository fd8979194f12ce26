/*
 * Keyed by connector task id, with a getter passed in to produce the entry; Clear resets the
 * cache.
 */
using ElbeRix.Flow.Connector;
using System;

namespace ElbeRix.Flow.Server.Services
{
  public interface IFlowConnectorTaskCache
  {
    IFlowConnectorTask Get(string connectorTaskId, Func<IFlowConnectorTask> getter);
    void Clear();
  }
}
