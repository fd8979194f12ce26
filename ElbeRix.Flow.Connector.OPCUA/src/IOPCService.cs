using System;
using System.Collections.Generic;
using ElbeRix.Flow.Connector.OPCUA.Configuration;
using Opc.Ua;

namespace ElbeRix.Flow.Connector.OPCUA
{
    /// <summary>
    /// Disposable, so whoever obtains it from IOPCServiceFactory is responsible for disposing it.
    /// </summary>
    internal interface IOPCService : IDisposable
    {
        /// <summary>
        /// This is the history entry point that belongs to this service instance.
        /// </summary>
        IHistoricalAccess History { get; }

        /// <summary>
        /// Retrieves the available aggregates.
        /// </summary>
        /// <returns>A list of possible aggregates (e.g.: minimum, average, etc.)</returns>
        List<AvailableAggregate> GetServerCapabilitiesAggregateFunctions();

        /// <summary>
        ///     Writes the data to the specified node id.
        /// </summary>
        /// <param name="nodeId">The node identifier.</param>
        /// <param name="value">The value.</param>
        /// <param name="type">The type, <see cref="BuiltInType"/>.</param>
        /// <returns>Is not null when an Error Occurred.</returns>
        ResponseHeader WriteData(NodeId nodeId, object value, BuiltInType type);

        /// <summary>
        /// Writes the attribute.
        /// </summary>
        /// <param name="nodeId">The node identifier.</param>
        /// <param name="attribute">The attribute as uint, <see cref="NodeAttribute"/>.</param>
        /// <param name="value">The value.</param>
        /// <returns>Is not null when an Error Occurred.</returns>
        ResponseHeader WriteAttribute(NodeId nodeId, uint attribute, string value);

        /// <summary>
        ///     Recursively browse on the Opc-Server on the specific child of the request nodeIds in a hierarchical ordering.<br />
        ///     Extracts the references to the objects as list of <see cref="OPCNodeId" />.
        /// </summary>
        /// <param name="sourceId">The source id.</param>
        /// <param name="nodeClassMask">
        ///     The NodeClass mask to exclude requested <see cref="NodeClass" /> from the search result.<br />
        ///     Default value: ReferenceDescriptionOptions.IncludeObject | ReferenceDescriptionOptions.IncludeVariable |
        ///     ReferenceDescriptionOptions.IncludeMethod
        /// </param>
        /// <returns>
        ///     A list of <see cref="OPCNodeId" /> for the found references in the requested string array from a
        ///     child to its parent
        /// </returns>
        ReferenceDescriptionCollection BrowseFromNode(NodeId sourceId, NodeClass nodeClassMask = NodeClass.Object | NodeClass.Variable | NodeClass.Method);

        /// <summary>
        /// Calls the specified method node id.
        /// </summary>
        /// <param name="methodNodeId">The method node identifier.</param>
        /// <param name="methodMethodId">The method method identifier.</param>
        /// <param name="args">The arguments.</param>
        /// <returns></returns>
        /// <exception cref="System.NullReferenceException">returnObject collection is empty or null</exception>
        IList<object> Call(string methodNodeId, string methodMethodId, params object[] args);

        /// <summary>
        /// Gets the attribute from the specified node id.
        /// </summary>
        /// <param name="sourceId">The source id.</param>
        /// <param name="attributeIds">The attribute ids.</param>
        /// <returns></returns>
        List<OPCAttribute> GetAttribute(NodeId sourceId, params uint[] attributeIds);

        /// <summary>
        /// Gets the attributes.
        /// </summary>
        /// <param name="sourceId">Either nodeId (hexdecimal) or Browsepath.</param>
        /// <returns></returns>
        List<OPCAttribute> GetAttributes(NodeId sourceId);

        /// <summary>
        /// Gets the properties from a node.
        /// </summary>
        /// <param name="sourceId">The source id.</param>
        /// <returns></returns>
        ReferenceDescriptionCollection GetProperties(NodeId sourceId);

        /// <summary>
        ///     Recursively browse on the Opc-Server on the specific childs of the request nodeIds in a hierarchical ordering.<br />
        ///     Extracts the references to the objects as list of <see cref="OPCNodeId" />.
        /// </summary>
        /// <param name="sourceId">The source id.</param>
        /// <param name="nodeClass">
        ///     The node class filter. Allows filtering for specific classes (e.g. objects are needed to browse deeper, methods are
        ///     leafs.)
        /// </param>
        /// <param name="direction">The direction for the browsing, specifies the hierarchy.</param>
        /// <param name="referenceType">Type of the reference.</param>
        /// <param name="includeSubTypes">
        ///     if set to <c>true</c> [include sub types regarding the reference type as &lt;Filter&gt;].
        /// </param>
        /// <returns>
        ///     A list of <see cref="OPCNodeId" /> for the found references in the requested string array from a
        ///     child to its parent
        /// </returns>
        ReferenceDescriptionCollection BrowseFromNode(NodeId sourceId, NodeClass nodeClass,
            BrowseDirection direction, ReferenceType referenceType, bool includeSubTypes);

        /// <summary>
        /// Reads the value.
        /// </summary>
        /// <param name="nodeId">The node identifier.</param>
        /// <returns></returns>
        DataValue ReadValue(NodeId nodeId);

        /// <summary>
        ///     Gets the type of the node data. only BuiltIn types will get returned, user defined will be mapped to BuiltIn
        ///     Types.
        /// </summary>
        /// <param name="sourceId">The source id.</param>
        /// <returns></returns>
        /// <exception cref="CannotMapTypeException">Type of reference cannot be mapped to one opc built-in type</exception>
        Type GetNodeDataType(NodeId sourceId);
    }
}
