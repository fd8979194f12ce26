using System;
using ElbeRix.Flow.Connector.OPCUA.Configuration;
using Opc.Ua;

namespace ElbeRix.Flow.Connector.OPCUA
{
    /// <summary>
    /// History reads against the server. ReadRaw takes nullable bounds and a session configuration,
    /// while the other two methods take neither.
    /// </summary>
    internal interface IHistoricalAccess
    {
        /// <summary>
        ///     Reads raw history values from the opc-server.
        /// </summary>
        /// <param name="nodeId">Id of the node</param>
        /// <param name="startTime">Start time span for the value retrieval (start is later than end).</param>
        /// <param name="endTime">End time span for the value retrieval.</param>
        /// <param name="numValuesPerNode">The number values per node.</param>
        /// <param name="returnBounds">
        ///     if set to <c>true</c> the values is taken from outside of the requested area (outside of the
        ///     startTime &lt;-&gt; endTime time).
        /// </param>
        /// <param name="isReadModified">if set to <c>true</c> the values are only marked for time span retrieval.</param>
        /// <param name="sessionConfig"></param>
        /// <returns></returns>
        HistoryData ReadRaw(NodeId nodeId, DateTime? startTime, DateTime? endTime,
            int? numValuesPerNode, bool returnBounds, bool isReadModified, SessionConfiguration sessionConfig);

        /// <summary>
        ///     Reads historical statistical aggregate values per given time interval.
        /// </summary>
        /// <param name="nodeId">The node identifier.</param>
        /// <param name="startTime">The start time.</param>
        /// <param name="endTime">The end time.</param>
        /// <param name="processingInterval">The processing interval.</param>
        /// <param name="aggregate">
        ///     The aggregate - not null or empty - e.g. 'Average'. Must be one of the strings that the
        ///     AvailableAggregates can provide
        /// </param>
        /// <returns></returns>
        HistoryData ReadProcesses(NodeId nodeId, DateTime startTime, DateTime endTime,
            int processingInterval, string aggregate);

        /// <summary>
        ///     Reads the attribute values at a specified time.
        /// </summary>
        /// <param name="nodeId">The node id.</param>
        /// <param name="startTime">The start time.</param>
        /// <param name="numValues">The number of interpolations that should be done per dateTime from start to end.</param>
        /// <param name="useSimpleBounds">if set to <c>true</c> the before- and afterValue outside of requested dateTime is returned as well.</param>
        /// <param name="timeStep">The time step in ms for the next timestep: eg. numValues := 3, next timeStep := timeStep
        /// ms ).</param>
        /// <returns></returns>
        HistoryData ReadAtTime(NodeId nodeId, DateTime startTime, int numValues,
            bool useSimpleBounds, int timeStep);
    }
}
