namespace P6WSStubs.Ws.P6.ProjectResource {
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ProjectResource/V1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum ProjectResourceFieldType {
        
        /// <remarks/>
        CommittedFlag,
        
        /// <remarks/>
        CreateDate,
        
        /// <remarks/>
        CreateUser,
        
        /// <remarks/>
        FinishDate,
        
        /// <remarks/>
        IsBaseline,
        
        /// <remarks/>
        IsTemplate,
        
        /// <remarks/>
        LastUpdateDate,
        
        /// <remarks/>
        LastUpdateUser,
        
        /// <remarks/>
        LifeOfProjectFlag,
        
        /// <remarks/>
        ObjectId,
        
        /// <remarks/>
        ProjectId,
        
        /// <remarks/>
        ProjectObjectId,
        
        /// <remarks/>
        ProjectResourceCategoryName,
        
        /// <remarks/>
        ProjectResourceCategoryObjectId,
        
        /// <remarks/>
        ResourceName,
        
        /// <remarks/>
        ResourceObjectId,
        
        /// <remarks/>
        ResourceRequest,
        
        /// <remarks/>
        RoleName,
        
        /// <remarks/>
        RoleObjectId,
        
        /// <remarks/>
        StartDate,
        
        /// <remarks/>
        Status,
        
        /// <remarks/>
        WBSCode,
        
        /// <remarks/>
        WBSObjectId,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void CreateProjectResourcesCompletedEventHandler(object sender, CreateProjectResourcesCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void ReadProjectResourcesCompletedEventHandler(object sender, ReadProjectResourcesCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void UpdateProjectResourcesCompletedEventHandler(object sender, UpdateProjectResourcesCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void DeleteProjectResourcesCompletedEventHandler(object sender, DeleteProjectResourcesCompletedEventArgs e);
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ProjectResource/V1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum ProjectResourceResourceRequestResourceRequestCriterionProficiency {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("1 - Master")]
        Item1Master,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("2 - Expert")]
        Item2Expert,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("3 - Skilled")]
        Item3Skilled,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("4 - Proficient")]
        Item4Proficient,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("5 - Inexperienced")]
        Item5Inexperienced,
    }
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ProjectResource/V1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum ProjectResourceResourceRequestResourceRequestCriterionCriterionType {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Primary Role")]
        PrimaryRole,
        
        /// <remarks/>
        Role,
        
        /// <remarks/>
        Resource,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Resource Code")]
        ResourceCode,
    }
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ProjectResource/V1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum ProjectResourceStatus {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("")]
        Item,
        
        /// <remarks/>
        Planned,
        
        /// <remarks/>
        Active,
        
        /// <remarks/>
        Inactive,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("What-If")]
        WhatIf,
        
        /// <remarks/>
        Requested,
        
        /// <remarks/>
        Template,
    }
}
