namespace P6WSStubs.Ws.P6.RiskThresholdLevel {
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/RiskThresholdLevel/V1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum RiskThresholdLevelFieldType {
        
        /// <remarks/>
        Code,
        
        /// <remarks/>
        Color,
        
        /// <remarks/>
        CostRange,
        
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
        ProbabilityRange,
        
        /// <remarks/>
        Range,
        
        /// <remarks/>
        RiskThresholdName,
        
        /// <remarks/>
        RiskThresholdObjectId,
        
        /// <remarks/>
        ScheduleRange,
        
        /// <remarks/>
        ToleranceRange,
    }
}
