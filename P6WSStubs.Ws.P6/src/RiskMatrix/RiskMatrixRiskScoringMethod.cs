namespace P6WSStubs.Ws.P6.RiskMatrix {
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://xmlns.oracle.com/Primavera/P6/WS/RiskMatrix/V1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum RiskMatrixRiskScoringMethod {
        
        /// <remarks/>
        Highest,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Average of Impacts")]
        AverageofImpacts,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Average of Individual Scores")]
        AverageofIndividualScores,
    }
}
