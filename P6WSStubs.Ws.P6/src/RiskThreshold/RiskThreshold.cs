namespace P6WSStubs.Ws.P6.RiskThreshold {
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/RiskThreshold/V2")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum RiskThresholdFieldType {
        
        /// <remarks/>
        CreateDate,
        
        /// <remarks/>
        CreateUser,
        
        /// <remarks/>
        LastUpdateDate,
        
        /// <remarks/>
        LastUpdateUser,
        
        /// <remarks/>
        Level,
        
        /// <remarks/>
        Name,
        
        /// <remarks/>
        ObjectId,
        
        /// <remarks/>
        ThresholdType,
    }
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://xmlns.oracle.com/Primavera/P6/WS/RiskThreshold/V2")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum RiskThresholdThresholdType {
        
        /// <remarks/>
        Probability,
        
        /// <remarks/>
        Tolerance,
        
        /// <remarks/>
        Schedule,
        
        /// <remarks/>
        Cost,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Relative Schedule")]
        RelativeSchedule,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Relative Cost")]
        RelativeCost,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("User Defined")]
        UserDefined,
    }
}
