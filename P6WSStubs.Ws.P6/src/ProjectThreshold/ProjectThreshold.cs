namespace P6WSStubs.Ws.P6.ProjectThreshold {
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ProjectThreshold/V1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum ProjectThresholdDetailToMonitor {
        
        /// <remarks/>
        Activity,
        
        /// <remarks/>
        WBS,
    }
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ProjectThreshold/V1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum ProjectThresholdFieldType {
        
        /// <remarks/>
        CreateDate,
        
        /// <remarks/>
        CreateUser,
        
        /// <remarks/>
        DetailToMonitor,
        
        /// <remarks/>
        FromDate,
        
        /// <remarks/>
        FromDateExpression,
        
        /// <remarks/>
        IsBaseline,
        
        /// <remarks/>
        IsTemplate,
        
        /// <remarks/>
        IssuePriority,
        
        /// <remarks/>
        LastUpdateDate,
        
        /// <remarks/>
        LastUpdateUser,
        
        /// <remarks/>
        LowerThreshold,
        
        /// <remarks/>
        OBSObjectId,
        
        /// <remarks/>
        ObjectId,
        
        /// <remarks/>
        ProjectId,
        
        /// <remarks/>
        ProjectObjectId,
        
        /// <remarks/>
        Status,
        
        /// <remarks/>
        ThresholdParameterObjectId,
        
        /// <remarks/>
        ToDate,
        
        /// <remarks/>
        ToDateExpression,
        
        /// <remarks/>
        UpperThreshold,
        
        /// <remarks/>
        WBSCode,
        
        /// <remarks/>
        WBSName,
        
        /// <remarks/>
        WBSObjectId,
    }
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ProjectThreshold/V1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum ProjectThresholdIssuePriority {
        
        /// <remarks/>
        Top,
        
        /// <remarks/>
        High,
        
        /// <remarks/>
        Normal,
        
        /// <remarks/>
        Low,
        
        /// <remarks/>
        Lowest,
    }
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ProjectThreshold/V1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum ProjectThresholdStatus {
        
        /// <remarks/>
        Enabled,
        
        /// <remarks/>
        Disabled,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void CreateProjectThresholdsCompletedEventHandler(object sender, CreateProjectThresholdsCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void ReadProjectThresholdsCompletedEventHandler(object sender, ReadProjectThresholdsCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void UpdateProjectThresholdsCompletedEventHandler(object sender, UpdateProjectThresholdsCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void DeleteProjectThresholdsCompletedEventHandler(object sender, DeleteProjectThresholdsCompletedEventArgs e);
}
