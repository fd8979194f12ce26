namespace ElbeRix.Flow.Connector.Primavera.ActivityServiceReference
{
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1586.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Activity/V1")]
    public enum ActivityDurationType {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Fixed Units/Time")]
        FixedUnitsTime,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Fixed Duration and Units/Time")]
        FixedDurationandUnitsTime,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Fixed Units")]
        FixedUnits,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Fixed Duration and Units")]
        FixedDurationandUnits,
    }
}
