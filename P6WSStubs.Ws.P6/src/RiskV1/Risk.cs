namespace P6WSStubs.Ws.P6.RiskV1 {
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Risk/V1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum RiskFieldType {
        
        /// <remarks/>
        Cause,
        
        /// <remarks/>
        CreateDate,
        
        /// <remarks/>
        CreateUser,
        
        /// <remarks/>
        Description,
        
        /// <remarks/>
        Effect,
        
        /// <remarks/>
        Id,
        
        /// <remarks/>
        IsBaseline,
        
        /// <remarks/>
        IsTemplate,
        
        /// <remarks/>
        LastUpdateDate,
        
        /// <remarks/>
        LastUpdateUser,
        
        /// <remarks/>
        Name,
        
        /// <remarks/>
        Note,
        
        /// <remarks/>
        ObjectId,
        
        /// <remarks/>
        ProjectId,
        
        /// <remarks/>
        ProjectName,
        
        /// <remarks/>
        ProjectObjectId,
        
        /// <remarks/>
        ResourceId,
        
        /// <remarks/>
        ResourceName,
        
        /// <remarks/>
        ResourceObjectId,
        
        /// <remarks/>
        ResponseTotalCost,
        
        /// <remarks/>
        RiskCategoryName,
        
        /// <remarks/>
        RiskCategoryObjectId,
        
        /// <remarks/>
        Score,
        
        /// <remarks/>
        ScoreColor,
        
        /// <remarks/>
        ScoreText,
        
        /// <remarks/>
        Status,
        
        /// <remarks/>
        Type,
    }
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Risk/V1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum RiskStatus {
        
        /// <remarks/>
        Proposed,
        
        /// <remarks/>
        Open,
        
        /// <remarks/>
        Active,
        
        /// <remarks/>
        Rejected,
        
        /// <remarks/>
        Managed,
        
        /// <remarks/>
        Impacted,
    }
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Risk/V1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum RiskType {
        
        /// <remarks/>
        Threat,
        
        /// <remarks/>
        Opportunity,
    }
}
