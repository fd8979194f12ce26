using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace ElbeRix.Flow.Engine.Model.Variables
{
    /// <summary>
    /// Where the value of a connector parameter comes from at run time. Callers name the modes
    /// in several ways; the aliases share the value of the mode they mean.
    /// </summary>
    [DataContract]
    public enum RuntimeMode
    {
        /// <summary>No value is given.</summary>
        [EnumMember]
        NotSet = 0,
        /// <summary>A constant entered in the designer.</summary>
        [EnumMember]
        Constant = 1,
        /// <summary>A variable or an expression (e.g. "{orders}") evaluated when the step runs.</summary>
        [EnumMember]
        Mapping = 2,
        /// <summary>A field of the row of the table the step iterates.</summary>
        [EnumMember]
        Iterator = 3,
        /// <summary>A reference to a configuration of the connector.</summary>
        [EnumMember]
        ConnectorConfigReference = 4,
        /// <summary>A record built member by member in the designer.</summary>
        [EnumMember]
        CustomRecord = 5,
        /// <summary>A table whose columns are mapped one by one onto the parameter's columns.</summary>
        [EnumMember]
        NodeSingleTableParameter = 6,
        /// <summary>The parameter is left out of the call.</summary>
        [EnumMember]
        Ignore = 7,

        [XmlIgnore]
        NotDefined = NotSet,
        [XmlIgnore]
        Unassigned = NotSet,
        [XmlIgnore]
        Null = NotSet,
        [XmlIgnore]
        NoValue = NotSet,
        [XmlIgnore]
        Auto = NotSet,

        [XmlIgnore]
        Fixed = Constant,
        [XmlIgnore]
        Static = Constant,
        [XmlIgnore]
        Specified = Constant,

        [XmlIgnore]
        Mapped = Mapping,
        [XmlIgnore]
        SingleTable = Mapping,
        [XmlIgnore]
        DynamicTable = Mapping,
        [XmlIgnore]
        RuntimeValueMapping = Mapping,
        [XmlIgnore]
        TableValueMapping = Mapping,
        [XmlIgnore]
        FlowScriptExpression = Mapping,

        [XmlIgnore]
        IteratorValueMapping = Iterator,

        [XmlIgnore]
        ReferenceConfiguration = ConnectorConfigReference,
        [XmlIgnore]
        PreProduction = ConnectorConfigReference,
        [XmlIgnore]
        Initialized = ConnectorConfigReference,
        [XmlIgnore]
        Init = ConnectorConfigReference,
        [XmlIgnore]
        Start = ConnectorConfigReference,
        [XmlIgnore]
        Intervall = ConnectorConfigReference,

        [XmlIgnore]
        NodeParameter = CustomRecord,

        [XmlIgnore]
        ComputedMapping = NodeSingleTableParameter,
    }
}
