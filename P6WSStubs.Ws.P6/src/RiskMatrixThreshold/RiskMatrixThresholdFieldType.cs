namespace P6WSStubs.Ws.P6.RiskMatrixThreshold {
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/RiskMatrixThreshold/V1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum RiskMatrixThresholdFieldType {
        
        /// <remarks/>
        CreateDate,
        
        /// <remarks/>
        CreateUser,
        
        /// <remarks/>
        LastUpdateDate,
        
        /// <remarks/>
        LastUpdateUser,
        
        /// <remarks/>
        RiskMatrixName,
        
        /// <remarks/>
        RiskMatrixObjectId,
        
        /// <remarks/>
        RiskThresholdName,
        
        /// <remarks/>
        RiskThresholdObjectId,
    }
}
