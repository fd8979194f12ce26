namespace P6WSStubs.Ws.P6.RiskResponseAction {
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/RiskResponseAction/V1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum RiskResponseActionFieldType {
        
        /// <remarks/>
        ActivityId,
        
        /// <remarks/>
        ActivityName,
        
        /// <remarks/>
        ActivityObjectId,
        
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
        ResourceId,
        
        /// <remarks/>
        ResourceName,
        
        /// <remarks/>
        ResourceObjectId,
        
        /// <remarks/>
        RiskResponsePlanId,
        
        /// <remarks/>
        RiskResponsePlanName,
        
        /// <remarks/>
        RiskResponsePlanObjectId,
        
        /// <remarks/>
        Score,
        
        /// <remarks/>
        ScoreColor,
        
        /// <remarks/>
        ScoreText,
        
        /// <remarks/>
        StartDate,
        
        /// <remarks/>
        Status,
    }
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://xmlns.oracle.com/Primavera/P6/WS/RiskResponseAction/V1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum RiskResponseActionStatus {
        
        /// <remarks/>
        Proposed,
        
        /// <remarks/>
        Sanctioned,
        
        /// <remarks/>
        Rejected,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("In Progress")]
        InProgress,
        
        /// <remarks/>
        Complete,
    }
}
