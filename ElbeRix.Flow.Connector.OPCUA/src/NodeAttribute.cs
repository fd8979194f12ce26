/*
 * Attribute numbers that IOPCService.WriteAttribute takes as a uint; only NodeId is explicit, at
 * 1.
 */
namespace ElbeRix.Flow.Connector.OPCUA
{
    /// <summary>
    /// Internal OPC attributes. Defines all writeable attributes for an OPC-Node.
    /// </summary>
    public enum NodeAttribute
    {
        NodeId = 1,
        /// <summary>
        /// Each later member counts up by one, e.g. Value is 13 and AccessLevelEx is 27, so
        /// inserting a member shifts every value after it.
        /// </summary>
        NodeClass,
        BrowseName,
        DisplayName,
        Description,
        WriteMask,
        UserWriteMask,
        IsAbstract,
        Symmetric,
        InverseName,
        ContainsNoLoops,
        EventNotifier,
        Value,
        DataType,
        ValueRank,
        ArrayDimensions,
        AccessLevel,
        UserAccessLevel,
        MinimumSamplingInterval,
        Historizing,
        Executable,
        UserExecutable,
        DataTypeDefinition,
        RolePermissions,
        UserRolePermissions,
        AccessRestrictions,
        AccessLevelEx
    } ;
}
