namespace P6WSStubs.Ws.P6.RiskResponseActionImpact {
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/RiskResponseActionImpact/V1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum RiskResponseActionImpactFieldType {
        
        /// <remarks/>
        CreateDate,
        
        /// <remarks/>
        CreateUser,
        
        /// <remarks/>
        IsBaseline,
        
        /// <remarks/>
        IsTemplate,
        
        /// <remarks/>
        LastUpdateDate,
        
        /// <remarks/>
        LastUpdateUser,
        
        /// <remarks/>
        ProjectId,
        
        /// <remarks/>
        ProjectName,
        
        /// <remarks/>
        ProjectObjectId,
        
        /// <remarks/>
        RiskResponseActionId,
        
        /// <remarks/>
        RiskResponseActionName,
        
        /// <remarks/>
        RiskResponseActionObjectId,
        
        /// <remarks/>
        RiskThresholdLevelCode,
        
        /// <remarks/>
        RiskThresholdLevelName,
        
        /// <remarks/>
        RiskThresholdLevelObjectId,
        
        /// <remarks/>
        RiskThresholdName,
        
        /// <remarks/>
        RiskThresholdObjectId,
    }
}
