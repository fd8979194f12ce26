/*
 * Reference kinds used as the referenceType filter of BrowseFromNode. Each member has an explicit
 * integer, so reordering or adding members leaves the existing values unchanged.
 */
namespace ElbeRix.Flow.Connector.OPCUA
{
    /// <summary>
    /// Reflection from the original enum given from the OPC-start-up
    /// </summary>
    public enum ReferenceType
    {
        References = 31,
        NonHierarchicalReferences = 32,
        HierarchicalReferences = 33,
        HasChild = 34,
        Organizes = 35,
        HasEventSource = 36,
        HasModellingRule = 37,
        HasEncoding = 38,
        HasDescription = 39,
        HasTypeDefinition = 40,
        GeneratesEvent = 41,
        AlwaysGeneratesEvent = 3065,
        /// <summary>
        /// The values are neither ordered nor contiguous. AlwaysGeneratesEvent (3065) sits between
        /// GeneratesEvent (41) and Aggregates (44), and 42, 43, 50 and 55 have no member, so
        /// casting such an int gives an unnamed value.
        /// </summary>
        Aggregates = 44,
        HasSubtype = 45,
        HasProperty = 46,
        HasComponent = 47,
        HasNotifier = 48,
        HasOrderedComponent = 49,
        FromState = 51,
        ToState = 52,
        HasCause = 53,
        HasEffect = 54,
        HasSubStateMachine = 117,
        HasHistoricalConfiguration = 56,
        DescribesArgument = 129,
        DescribesInputArgument = 130,
        DescribesOptionalInputArgument = 131,
        DescribesOutputArgument = 132,
        HasTrueSubState = 9004,
        HasFalseSubState = 9005,
        HasAlarmSuppressionGroup = 16361,
        AlarmGroupMember = 16362,
        HasCondition = 9006,
        HasEffectDisable = 17276,
        HasEffectEnable = 17983,
        HasEffectSuppressed = 17984,
        HasEffectUnsuppressed = 17985,
        HasPubSubConnection = 14476,
        DataSetToWriter = 14936,
        HasDataSetWriter = 15296,
        HasDataSetReader = 15297,
    }
}
