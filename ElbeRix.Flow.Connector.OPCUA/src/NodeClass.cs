using System;

namespace ElbeRix.Flow.Connector.OPCUA 
{
    /// <summary>
    /// Reflection from the original enum given from the OPC-start-up
    /// </summary>
    [Flags]
    public enum NodeClass
    {
        /// <summary>
        /// Each member is a single bit and can be combined, so Object | Variable | Method is 7, the
        /// default browse mask.
        /// </summary>
        Unspecified = 0,
        Object = 1,
        Variable = 2,
        Method = 4,
        ObjectType = 8,
        VariableType = 16,
        ReferenceType = 32,
        DataType = 64,
        View = 128
    }
}
