namespace P6WSStubs.Ws.P6.RiskResponsePlan {
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/RiskResponsePlan/V1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum RiskResponsePlanFieldType {
        
        /// <remarks/>
        ActualCost,
        
        /// <remarks/>
        CreateDate,
        
        /// <remarks/>
        CreateUser,
        
        /// <remarks/>
        FinishDate,
        
        /// <remarks/>
        Id,
        
        /// <remarks/>
        IsActive,
        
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
        ObjectId,
        
        /// <remarks/>
        PlannedCost,
        
        /// <remarks/>
        PlannedFinishDate,
        
        /// <remarks/>
        PlannedStartDate,
        
        /// <remarks/>
        ProjectId,
        
        /// <remarks/>
        ProjectName,
        
        /// <remarks/>
        ProjectObjectId,
        
        /// <remarks/>
        RemainingCost,
        
        /// <remarks/>
        ResponseType,
        
        /// <remarks/>
        RiskId,
        
        /// <remarks/>
        RiskName,
        
        /// <remarks/>
        RiskObjectId,
        
        /// <remarks/>
        Score,
        
        /// <remarks/>
        ScoreColor,
        
        /// <remarks/>
        ScoreText,
        
        /// <remarks/>
        StartDate,
    }
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://xmlns.oracle.com/Primavera/P6/WS/RiskResponsePlan/V1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum RiskResponsePlanResponseType {
        
        /// <remarks/>
        Avoid,
        
        /// <remarks/>
        Transfer,
        
        /// <remarks/>
        Reduce,
        
        /// <remarks/>
        Accept,
        
        /// <remarks/>
        Exploit,
        
        /// <remarks/>
        Facilitate,
        
        /// <remarks/>
        Enhance,
        
        /// <remarks/>
        Reject,
    }
}
