namespace P6WSStubs.Ws.P6.RiskMatrixScore {
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/RiskMatrixScore/V1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum RiskMatrixScoreFieldType {
        
        /// <remarks/>
        CreateDate,
        
        /// <remarks/>
        CreateUser,
        
        /// <remarks/>
        LastUpdateDate,
        
        /// <remarks/>
        LastUpdateUser,
        
        /// <remarks/>
        ObjectId,
        
        /// <remarks/>
        ProbabilityThresholdLevel,
        
        /// <remarks/>
        RiskMatrixName,
        
        /// <remarks/>
        RiskMatrixObjectId,
        
        /// <remarks/>
        Severity1,
        
        /// <remarks/>
        Severity1Label,
        
        /// <remarks/>
        Severity2,
        
        /// <remarks/>
        Severity2Label,
        
        /// <remarks/>
        Severity3,
        
        /// <remarks/>
        Severity3Label,
        
        /// <remarks/>
        Severity4,
        
        /// <remarks/>
        Severity4Label,
        
        /// <remarks/>
        Severity5,
        
        /// <remarks/>
        Severity5Label,
        
        /// <remarks/>
        Severity6,
        
        /// <remarks/>
        Severity6Label,
        
        /// <remarks/>
        Severity7,
        
        /// <remarks/>
        Severity7Label,
        
        /// <remarks/>
        Severity8,
        
        /// <remarks/>
        Severity8Label,
        
        /// <remarks/>
        Severity9,
        
        /// <remarks/>
        Severity9Label,
    }
}
