namespace P6WSStubs.Ws.P6.ProjectIssue {
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ProjectIssue/V1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum ProjectIssueFieldType {
        
        /// <remarks/>
        ActivityId,
        
        /// <remarks/>
        ActivityName,
        
        /// <remarks/>
        ActivityObjectId,
        
        /// <remarks/>
        ActualValue,
        
        /// <remarks/>
        CreateDate,
        
        /// <remarks/>
        CreateUser,
        
        /// <remarks/>
        DateIdentified,
        
        /// <remarks/>
        IdentifiedBy,
        
        /// <remarks/>
        IsBaseline,
        
        /// <remarks/>
        IsTemplate,
        
        /// <remarks/>
        LastUpdateDate,
        
        /// <remarks/>
        LastUpdateUser,
        
        /// <remarks/>
        LowerThreshold,
        
        /// <remarks/>
        Name,
        
        /// <remarks/>
        Notes,
        
        /// <remarks/>
        OBSName,
        
        /// <remarks/>
        OBSObjectId,
        
        /// <remarks/>
        ObjectId,
        
        /// <remarks/>
        Priority,
        
        /// <remarks/>
        ProjectId,
        
        /// <remarks/>
        ProjectName,
        
        /// <remarks/>
        ProjectObjectId,
        
        /// <remarks/>
        ProjectThresholdObjectId,
        
        /// <remarks/>
        RawTextNote,
        
        /// <remarks/>
        ResolutionDate,
        
        /// <remarks/>
        ResourceId,
        
        /// <remarks/>
        ResourceName,
        
        /// <remarks/>
        ResourceObjectId,
        
        /// <remarks/>
        Status,
        
        /// <remarks/>
        ThresholdParameterObjectId,
        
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
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void CreateProjectIssuesCompletedEventHandler(object sender, CreateProjectIssuesCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void ReadProjectIssuesCompletedEventHandler(object sender, ReadProjectIssuesCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void UpdateProjectIssuesCompletedEventHandler(object sender, UpdateProjectIssuesCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void DeleteProjectIssuesCompletedEventHandler(object sender, DeleteProjectIssuesCompletedEventArgs e);
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ProjectIssue/V1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum ProjectIssuePriority {
        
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
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ProjectIssue/V1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum ProjectIssueStatus {
        
        /// <remarks/>
        Open,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("On Hold")]
        OnHold,
        
        /// <remarks/>
        Closed,
    }
}
